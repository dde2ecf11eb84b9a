/*
 * Stores a certificate's numeric type, common name and comment, and calls
 * Bootstrap.Startup.Initialize whenever an instance is constructed.
 */
using Certificates;
using System.Runtime.CompilerServices;
namespace Certificates
{
    internal class CertificateInfo
    {
        private int _CertType;
        private string _CommonName;
        /// <summary>
        /// NoInlining keeps each accessor a real call instead of letting the JIT inline it into
        /// callers.
        /// </summary>
        public int CertType { [MethodImpl(MethodImplOptions.NoInlining)] get { return _CertType; } [MethodImpl(MethodImplOptions.NoInlining)] set { _CertType = value; } }
        public string CommonName { [MethodImpl(MethodImplOptions.NoInlining)] get { return _CommonName; } [MethodImpl(MethodImplOptions.NoInlining)] set { _CommonName = value; } }
        private string _Comment;
        /// <summary>
        /// Comment is read and written through a method pair rather than a property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetComment() { return _Comment; } [MethodImpl(MethodImplOptions.NoInlining)] public void SetComment(string value) { _Comment = value; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CertificateInfo() { Bootstrap.Startup.Initialize(); }
    }
}
