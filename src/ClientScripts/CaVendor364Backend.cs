/*
 * Supplies the type-364 variant of CaVendor223Backend, where each override returns a fresh
 * StringBuilder of lines fetched from StringLookup.R8Cb3r2Forv by numeric key, so the literal text
 * lives in that lookup rather than here. EpClientJS and EpClientJS4JS read the current HTTP
 * request, so they need HttpContext.Current to be set. EpClientObj and CAType do not read it.
 * EpClientJS picks one segment of its output through IsTargetBrowser, and EpClientJS4JS puts the
 * application path into every line it emits.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Web;
using CaVendor223;
using ResourceStrings;

namespace ClientScripts
{
    /// <summary>
    /// Anything not overridden here comes from CaVendor223Backend. This class changes only the
    /// reported type number and the three text builders.
    /// </summary>
    internal class CaVendor364Backend : CaVendor223Backend
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int CAType()
        {
            // Replaces the base value with a fixed 364, returned on every call whatever the
            // request.
            return 364;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS()
        {
            // A new builder on each call, so a caller can append to the result without changing
            // what later calls return.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2929292));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2929666));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1789384));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2929888));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3784352));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3785292));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2931122));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2931506));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(216128));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1791786));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1792218));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1792684));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2931932));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3630150));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1793776));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2932244));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1798432));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(806242));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(236678));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(220330));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3785670));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3786136));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(971122));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2933112));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2933460));
            // This is the only part that varies by request. A matching browser gets one line, and
            // any other browser gets two different lines. The lines before and after are the same
            // for every request.
            if (IsTargetBrowser())
            {
                stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3786732));
            }
            else
            {
                stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3787456));
                stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3787830));
            }
            // These two lines follow the branch, so they always end the output, whichever branch
            // ran.
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3788296));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3788648));
            return stringBuilder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsTargetBrowser()
        {
            // Browser is the name ASP.NET derives from the request's user agent.
            // HttpContext.Current is null outside a request, and this line would then throw.
            string browser = HttpContext.Current.Request.Browser.Browser;

            // The request value is uppercased before both comparisons, so the case the browser
            // reported does not matter. A name matching neither looked-up string returns false,
            // and a null name would throw at ToUpper.
            if (browser.ToUpper() != StringLookup.R8Cb3r2Forv(68700) && browser.ToUpper() != StringLookup.R8Cb3r2Forv(68708))
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientObj()
        {
            // Eight fixed lines that read no request state, so every caller gets the same text.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1431594));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(1799030));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(222272));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(222064));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3789138));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3789350));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(3789568));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(2508446));
            return stringBuilder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StringBuilder EpClientJS4JS()
        {
            StringBuilder stringBuilder = new StringBuilder();

            // The suffix is joined to ApplicationPath once and reused below. For an
            // ApplicationPath of "/app", all four lines contain "/app" followed by that same
            // suffix.
            string scriptRoot = HttpContext.Current.Request.ApplicationPath + StringLookup.R8Cb3r2Forv(306700);

            // Each line is the shared prefix, then the root, then its own tail. Moving the
            // application changes all four lines together, and their order stays fixed.
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(306706) + scriptRoot + StringLookup.R8Cb3r2Forv(3789786));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(306706) + scriptRoot + StringLookup.R8Cb3r2Forv(3789886));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(306706) + scriptRoot + StringLookup.R8Cb3r2Forv(3789952));
            stringBuilder.AppendLine(StringLookup.R8Cb3r2Forv(306706) + scriptRoot + StringLookup.R8Cb3r2Forv(3790030));

            return stringBuilder;
        }
    }
}
