/*
 * Exposes the client's asynchronous-call completion events, each through explicit add and remove
 * accessors that keep its subscribers in a private delegate field of its own rather than a
 * compiler-made backing field. Subscribing combines the handler into that field's invocation list
 * and unsubscribing takes it out, so what a subscriber receives depends only on which field the
 * event names. No two events here share a field, so handlers never cross between the RSA and SM2
 * variants of an operation, or between an operation and its reverse.
 */
namespace NorvoBex.szcaService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class SZCASafeServiceService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <remarks/>
        public event rsaDeviceEnvelopCompletedEventHandler rsaDeviceEnvelopCompleted {
            // Adding the same handler twice puts it in the list twice, so it would run twice per
            // raise; one remove then drops only the last copy.
            add { rsaDeviceEnvelopHandler += value; }
            // Removing a handler that was never added leaves the field unchanged; removing the
            // last one sets the field back to null.
            remove { rsaDeviceEnvelopHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSValidateTSADateStringCompletedEventHandler szcaWSValidateTSADateStringCompleted {
            add { tsaDateValidateHandler += value; }
            remove { tsaDateValidateHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSCertValidateCompletedEventHandler szcaWSCertValidateCompleted {
            // certValidateHandler serves the RSA certificate check only; subscribers to
            // szcaWSCertValidateSM2Completed go into certValidateSm2Handler and are not called
            // from here.
            add { certValidateHandler += value; }
            remove { certValidateHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetServerCertInfoCompletedEventHandler szcaGetServerCertInfoCompleted {
            // Kept apart from serverCertInfoSm2Handler, which only
            // szcaGetServerCertInfoForSM2Completed fills.
            add { serverCertInfoHandler += value; }
            remove { serverCertInfoHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetRootCertInfoForSM2CompletedEventHandler szcaGetRootCertInfoForSM2Completed {
            add { rootCertInfoSm2Handler += value; }
            remove { rootCertInfoSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaCheckAppLoginCompletedEventHandler szcaCheckAppLoginCompleted {
            add { appLoginHandler += value; }
            remove { appLoginHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSCertValidateSM2CompletedEventHandler szcaWSCertValidateSM2Completed {
            add { certValidateSm2Handler += value; }
            remove { certValidateSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetCertInforeturnCompletedEventHandler szcaGetCertInforeturnCompleted {
            add { certInfoReturnHandler += value; }
            remove { certInfoReturnHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSSignatureValidatePkcs7StringCompletedEventHandler szcaWSSignatureValidatePkcs7StringCompleted {
            // The field name drops the event's "szcaWS" prefix, so trace a raise of this event by
            // searching for signatureValidatePkcs7StringHandler rather than the event name.
            add { signatureValidatePkcs7StringHandler += value; }
            remove { signatureValidatePkcs7StringHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSCertificateValidateForCRLCompletedEventHandler szcaWSCertificateValidateForCRLCompleted {
            add { certificateValidateCrlHandler += value; }
            remove { certificateValidateCrlHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetEXCertInfoForSM2CompletedEventHandler szcaGetEXCertInfoForSM2Completed {
            // This event and szcaGetEXCertInfoSM2Completed differ only by "For" in their names,
            // but they write to separate fields. A handler added to one is never raised for the other.
            add { exCertInfoForSm2Handler += value; }
            remove { exCertInfoForSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event rsaDeviceUnenvelopCompletedEventHandler rsaDeviceUnenvelopCompleted {
            // rsaDeviceUnenvelopHandler is separate from rsaDeviceEnvelopHandler, so a handler for
            // envelope completion does not hear unenvelope completions.
            add { rsaDeviceUnenvelopHandler += value; }
            remove { rsaDeviceUnenvelopHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetServerCertInfoForSM2CompletedEventHandler szcaGetServerCertInfoForSM2Completed {
            add { serverCertInfoSm2Handler += value; }
            remove { serverCertInfoSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSSymCodeStringForSM2CompletedEventHandler szcaWSSymCodeStringForSM2Completed {
            // Encode and decode completions use separate fields (symCodeStringSm2Handler here,
            // symDecodeStringSm2Handler below), so a subscriber wanting both must add itself to
            // both events.
            add { symCodeStringSm2Handler += value; }
            remove { symCodeStringSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSSignatureValidateSM2CompletedEventHandler szcaWSSignatureValidateSM2Completed {
            add { signatureValidateSm2Handler += value; }
            remove { signatureValidateSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetCertInforeturnForSM2CompletedEventHandler szcaGetCertInforeturnForSM2Completed {
            // certInfoReturnSm2Handler holds the SM2 variant only. Subscribers to szcaGetCertInforeturnCompleted
            // go into certInfoReturnHandler and are not notified here.
            add { certInfoReturnSm2Handler += value; }
            remove { certInfoReturnSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSSymDecodeStringForSM2CompletedEventHandler szcaWSSymDecodeStringForSM2Completed {
            add { symDecodeStringSm2Handler += value; }
            remove { symDecodeStringSm2Handler -= value; }
        }

        /// <remarks/>
        public event szcaGetEXCertInfoSM2CompletedEventHandler szcaGetEXCertInfoSM2Completed {
            add { exCertInfoSm2Handler += value; }
            // Removal must go through this same event; removing the handler through
            // szcaGetEXCertInfoForSM2Completed leaves it subscribed here.
            remove { exCertInfoSm2Handler -= value; }
        }
    }
}
