namespace NorvoBex.TBFile
{
    /// <summary>
    /// Result of a CA request: IsGood tells success, RtnContent carries the reply (or the error message).
    /// </summary>
    public class RtnMsg
    {
        public bool IsGood { get; set; }

        public string Code { get; set; }

        public string RtnContent { get; set; }

        public static RtnMsg Good
        {
            get { return new RtnMsg { IsGood = true }; }
        }

        public static RtnMsg Error(string code, string message)
        {
            return new RtnMsg { IsGood = false, Code = code, RtnContent = message };
        }
    }

    public static class ErrorCodes
    {
        public const string GeneralFailure = "-1";
    }
}
