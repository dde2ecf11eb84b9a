namespace Alvorio.ComDoc
{
    public static class WebUtil
    {
        /// <summary>
        /// The application's root URL, ending in "/" ("/" outside a request).
        /// </summary>
        public static string BaseURL
        {
            get
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                return context == null ? "/" : context.Request.ApplicationPath.TrimEnd('/') + "/";
            }
        }
    }
}
