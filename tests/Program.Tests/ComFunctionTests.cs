/*
 * HashString defaults to the MD5 digest in uppercase hex; the overload can select SHA-1. PostMsg
 * to a loopback port with no listener must return "error", not throw.
 */
using NorvoBex;
using System.Text;
using Xunit;

namespace Program.Tests
{
    public class ComFunctionTests
    {
        [Fact]
        public void PostMsgToNoServerGivesError()
        {
            Assert.Equal("error", ComFunction.PostMsg("http://127.0.0.1:1/", Encoding.UTF8.GetBytes("a=1")).RtnContent);
        }

        [Fact]
        public void HashStringUsesTheChosenDigest()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", ComFunction.HashString("abc"));
            Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", ComFunction.HashString("abc", Encoding.UTF8, WelveLioType.EpCreateTBFileHashMode.SHA1));
        }
    }
}
