/*
 * Declares the completion events that the SOAP web service client offers to subscribers, on a
 * class that derives from the framework's SoapHttpClientProtocol for sending SOAP requests over
 * HTTP. Each event has explicit add and remove accessors. These accessors store subscribers in a
 * private delegate field of this partial class rather than in a compiler-generated one. Every
 * accessor pair follows the same pattern, so a change to one usually applies to all of them.
 */
namespace NorvoBex.szcaService {
    using System.Runtime.CompilerServices;
    
    
    public partial class SZCASafeServiceService : global::System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// The field holds the subscriber list, not the event. Code that tests or invokes
        /// subscribers must therefore use the field name, which differs from the event name (here
        /// pkcs7SignStringSm2Handler).
        /// </summary>
        public event szcaWSGetPKCS7SignatureStringForSM2CompletedEventHandler szcaWSGetPKCS7SignatureStringForSM2Completed {
            // Delegate combination appends the handler, so subscribing the same handler twice
            // makes it run twice each time the field is invoked.
            add { this.pkcs7SignStringSm2Handler += value; }
            // Removal drops the last matching occurrence. Removing a handler that was never added
            // leaves the list unchanged, and removing the only handler sets the field back to
            // null.
            remove { this.pkcs7SignStringSm2Handler -= value; }
        }
        
        public event szcaGetCertInfoCompletedEventHandler szcaGetCertInfoCompleted {
            add { this.certInfoHandler += value; }
            remove { this.certInfoHandler -= value; }
        }
        
        public event rsaDeviceSignP1CompletedEventHandler rsaDeviceSignP1Completed {
            add { this.rsaDeviceSignP1Handler += value; }
            remove { this.rsaDeviceSignP1Handler -= value; }
        }
        
        public event getExtValFromP1CompletedEventHandler getExtValFromP1Completed {
            add { this.extValFromP1Handler += value; }
            remove { this.extValFromP1Handler -= value; }
        }
        
        /// <summary>
        /// Field names shorten the event names, for example SignValidatePkcs7SM2ReturnData becomes
        /// signValidatePkcs7Sm2ReturnHandler. Renaming either one needs both accessors updated
        /// together.
        /// </summary>
        public event szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventHandler szcaWSSignValidatePkcs7SM2ReturnDataCompleted {
            add { this.signValidatePkcs7Sm2ReturnHandler += value; }
            remove { this.signValidatePkcs7Sm2ReturnHandler -= value; }
        }
        
        public event szcaWSDecryptStringCompletedEventHandler szcaWSDecryptStringCompleted {
            add { this.decryptStringHandler += value; }
            remove { this.decryptStringHandler -= value; }
        }
        
        public event szcaWSGetPKCS7SignatureSM2CompletedEventHandler szcaWSGetPKCS7SignatureSM2Completed {
            add { this.pkcs7SignatureSm2Handler += value; }
            remove { this.pkcs7SignatureSm2Handler -= value; }
        }
        
        public event szcaWSSignatureValidatePkcs7SM2CompletedEventHandler szcaWSSignatureValidatePkcs7SM2Completed {
            add { this.signatureValidatePkcs7Sm2Handler += value; }
            remove { this.signatureValidatePkcs7Sm2Handler -= value; }
        }
        
        public event szcaWSSymDecodeStringCompletedEventHandler szcaWSSymDecodeStringCompleted {
            add { this.symDecodeStringHandler += value; }
            remove { this.symDecodeStringHandler -= value; }
        }
        
        public event szcaWSSignatureStringCompletedEventHandler szcaWSSignatureStringCompleted {
            add { this.signatureStringHandler += value; }
            remove { this.signatureStringHandler -= value; }
        }
        
        /// <remarks/>
        public event szcaGetEXCertInfoCompletedEventHandler szcaGetEXCertInfoCompleted {
            // Subscribing and unsubscribing here affect only exCertInfoHandler. Handlers attached
            // to the similarly named szcaGetCertInfoCompleted event are kept in certInfoHandler
            // and stay separate.
            add { this.exCertInfoHandler += value; }
            remove { this.exCertInfoHandler -= value; }
        }
        
        public event szcaEnvelopForSM2CompletedEventHandler szcaEnvelopForSM2Completed {
            add { this.envelopForSm2Handler += value; }
            remove { this.envelopForSm2Handler -= value; }
        }
        
        public event rsaDeviceSignFileP1CompletedEventHandler rsaDeviceSignFileP1Completed {
            add { this.rsaDeviceSignFileP1Handler += value; }
            remove { this.rsaDeviceSignFileP1Handler -= value; }
        }
        
        public event szcaGetCertInfoForSM2CompletedEventHandler szcaGetCertInfoForSM2Completed {
            add { this.certInfoForSm2Handler += value; }
            remove { this.certInfoForSm2Handler -= value; }
        }
        
        /// <remarks/>
        public event szcaWSCertificateValidateStringCompletedEventHandler szcaWSCertificateValidateStringCompleted {
            add { this.certificateValidateStringHandler += value; }
            remove { this.certificateValidateStringHandler -= value; }
        }
        
        /// <summary>
        /// The field keeps the event's EnCrypt casing as enCryptStringHandler, so it must be
        /// spelled exactly that way wherever it is read.
        /// </summary>
        public event szcaWSEnCryptStringCompletedEventHandler szcaWSEnCryptStringCompleted {
            add { this.enCryptStringHandler += value; }
            remove { this.enCryptStringHandler -= value; }
        }
        
        public event szcaWSSignatureValidatePkcs7FileForSM2CompletedEventHandler szcaWSSignatureValidatePkcs7FileForSM2Completed {
            add { this.signatureValidatePkcs7FileSm2Handler += value; }
            remove { this.signatureValidatePkcs7FileSm2Handler -= value; }
        }
        
        public event rsaDeviceVerifyFilep7CompletedEventHandler rsaDeviceVerifyFilep7Completed {
            // Each event has its own field, so adding a handler here leaves the other events'
            // subscribers untouched.
            add { this.rsaDeviceVerifyFilep7Handler += value; }
            remove { this.rsaDeviceVerifyFilep7Handler -= value; }
        }
    }
}
