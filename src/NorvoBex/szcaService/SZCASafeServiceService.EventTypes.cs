/*
 * Declares, for the web service client class, one private handler field per completion callback.
 * Each field has its own delegate type taking (object sender, <name>CompletedEventArgs e), paired
 * with an EventArgs subclass of the same stem. The field types and the delegates below pair one to
 * one by name, so each field holds only handlers whose second parameter is its own args class or a
 * base of it. The client class and the args classes are partial, so same-named declarations in
 * this namespace and assembly merge into one type. In this declaration the args classes add
 * nothing to EventArgs.
 */
namespace NorvoBex.szcaService {
    using System;
    
    
    [System.Web.Services.WebServiceBinding]
    public partial class SZCASafeServiceService {
        
        /// <summary>
        /// Like every field here, this is a private delegate reference that stays null until code
        /// inside this class assigns it. Invoking it while null throws NullReferenceException, so
        /// any code raising it must test it first.
        /// </summary>
        private szcaWSGetPKCS7SignatureStringForSM2CompletedEventHandler pkcs7SignStringSm2Handler;
        
        /// <summary>
        /// certInfoHandler, certInfoForSm2Handler, certInfoReturnHandler and
        /// certInfoReturnSm2Handler differ only by suffix. Each has its own delegate and args type,
        /// and none of these delegate types converts to another.
        /// </summary>
        private szcaGetCertInfoCompletedEventHandler certInfoHandler;
        
        /// <summary>
        /// rsaDeviceSignP1Handler and rsaDeviceSignFileP1Handler take different delegate types. A
        /// method declared as (object, EventArgs) still converts to both, and to every handler type
        /// in this file, because method group conversion accepts a less derived reference-type
        /// parameter.
        /// </summary>
        private rsaDeviceSignP1CompletedEventHandler rsaDeviceSignP1Handler;
        
        private getExtValFromP1CompletedEventHandler extValFromP1Handler;
        
        /// <summary>
        /// This field's delegate is szcaWSSignValidatePkcs7SM2ReturnData, not the similarly named
        /// szcaWSSignatureValidatePkcs7SM2 held by signatureValidatePkcs7Sm2Handler. Their two args
        /// classes are unrelated types.
        /// </summary>
        private szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventHandler signValidatePkcs7Sm2ReturnHandler;
        
        private szcaWSDecryptStringCompletedEventHandler decryptStringHandler;
        
        /// <summary>
        /// pkcs7SignatureSm2Handler takes the szcaWSGetPKCS7SignatureSM2 delegate, while
        /// pkcs7SignStringSm2Handler takes the StringForSM2 one. Swapping the two assignments with
        /// strongly typed handlers fails at compile time, not at run time.
        /// </summary>
        private szcaWSGetPKCS7SignatureSM2CompletedEventHandler pkcs7SignatureSm2Handler;
        
        private szcaWSSignatureValidatePkcs7SM2CompletedEventHandler signatureValidatePkcs7Sm2Handler;
        
        /// <summary>
        /// symDecodeStringHandler and symDecodeStringSm2Handler differ only in the ForSM2 suffix of
        /// their delegate types.
        /// </summary>
        private szcaWSSymDecodeStringCompletedEventHandler symDecodeStringHandler;
        
        private szcaWSSignatureStringCompletedEventHandler signatureStringHandler;
        
        /// <summary>
        /// Three near-identical types exist: szcaGetEXCertInfo, szcaGetEXCertInfoForSM2 and
        /// szcaGetEXCertInfoSM2. They are held by exCertInfoHandler, exCertInfoForSm2Handler and
        /// exCertInfoSm2Handler. A handler written for one args class does not bind to the other
        /// two unless its parameter is EventArgs.
        /// </summary>
        private szcaGetEXCertInfoCompletedEventHandler exCertInfoHandler;
        
        private szcaEnvelopForSM2CompletedEventHandler envelopForSm2Handler;
        
        private rsaDeviceSignFileP1CompletedEventHandler rsaDeviceSignFileP1Handler;
        
        private szcaGetCertInfoForSM2CompletedEventHandler certInfoForSm2Handler;
        
        private szcaWSCertificateValidateStringCompletedEventHandler certificateValidateStringHandler;
        
        private szcaWSEnCryptStringCompletedEventHandler enCryptStringHandler;
        
        private szcaWSSignatureValidatePkcs7FileForSM2CompletedEventHandler signatureValidatePkcs7FileSm2Handler;
        
        /// <summary>
        /// The delegate name keeps a lowercase p in Filep7, and type names are case-sensitive, so
        /// it must be spelled exactly that way.
        /// </summary>
        private rsaDeviceVerifyFilep7CompletedEventHandler rsaDeviceVerifyFilep7Handler;
        
        private rsaDeviceEnvelopCompletedEventHandler rsaDeviceEnvelopHandler;
        
        private szcaWSValidateTSADateStringCompletedEventHandler tsaDateValidateHandler;
        
        private szcaWSCertValidateCompletedEventHandler certValidateHandler;
        
        private szcaGetServerCertInfoCompletedEventHandler serverCertInfoHandler;
        
        private szcaGetRootCertInfoForSM2CompletedEventHandler rootCertInfoSm2Handler;
        
        private szcaCheckAppLoginCompletedEventHandler appLoginHandler;
        
        private szcaWSCertValidateSM2CompletedEventHandler certValidateSm2Handler;
        
        /// <summary>
        /// The delegate and its args class write Inforeturn with a lowercase r, and the SM2 variant
        /// held by certInfoReturnSm2Handler does the same.
        /// </summary>
        private szcaGetCertInforeturnCompletedEventHandler certInfoReturnHandler;
        
        private szcaWSSignatureValidatePkcs7StringCompletedEventHandler signatureValidatePkcs7StringHandler;
        
        private szcaWSCertificateValidateForCRLCompletedEventHandler certificateValidateCrlHandler;
        
        private szcaGetEXCertInfoForSM2CompletedEventHandler exCertInfoForSm2Handler;
        
        private rsaDeviceUnenvelopCompletedEventHandler rsaDeviceUnenvelopHandler;
        
        private szcaGetServerCertInfoForSM2CompletedEventHandler serverCertInfoSm2Handler;
        
        private szcaWSSymCodeStringForSM2CompletedEventHandler symCodeStringSm2Handler;
        
        private szcaWSSignatureValidateSM2CompletedEventHandler signatureValidateSm2Handler;
        
        private szcaGetCertInforeturnForSM2CompletedEventHandler certInfoReturnSm2Handler;
        
        private szcaWSSymDecodeStringForSM2CompletedEventHandler symDecodeStringSm2Handler;
        
        private szcaGetEXCertInfoSM2CompletedEventHandler exCertInfoSm2Handler;
    }
    
    /// <summary>
    /// Every delegate below is multicast. Handlers combined with += run in the order they were
    /// added, and since they return void nothing is collected. If one handler throws, the handlers
    /// after it do not run.
    /// </summary>
    public delegate void szcaWSGetPKCS7SignatureStringForSM2CompletedEventHandler(object sender, szcaWSGetPKCS7SignatureStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSGetPKCS7SignatureStringForSM2CompletedEventArgs : EventArgs {
    }
    
    /// <summary>
    /// sender is typed object, so a handler must cast it to reach the client. The args parameter is
    /// the only strongly typed input.
    /// </summary>
    public delegate void szcaGetCertInfoCompletedEventHandler(object sender, szcaGetCertInfoCompletedEventArgs e);
    
    public partial class szcaGetCertInfoCompletedEventArgs : EventArgs {
    }
    
    public delegate void rsaDeviceSignP1CompletedEventHandler(object sender, rsaDeviceSignP1CompletedEventArgs e);
    
    public partial class rsaDeviceSignP1CompletedEventArgs : EventArgs {
    }
    
    /// <summary>
    /// getExtValFromP1 starts in lowercase, like the rsaDevice delegates, while most others start
    /// with szca. Case matters when naming any of them.
    /// </summary>
    public delegate void getExtValFromP1CompletedEventHandler(object sender, getExtValFromP1CompletedEventArgs e);
    
    public partial class getExtValFromP1CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventHandler(object sender, szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventArgs e);
    
    public partial class szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventArgs : EventArgs {
    }
    
    /// <summary>
    /// Each paired args class is public, derives from EventArgs and, declaring no constructor here,
    /// gets the implicit public parameterless one. It can therefore be created with new and no
    /// arguments.
    /// </summary>
    public delegate void szcaWSDecryptStringCompletedEventHandler(object sender, szcaWSDecryptStringCompletedEventArgs e);
    
    public partial class szcaWSDecryptStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSGetPKCS7SignatureSM2CompletedEventHandler(object sender, szcaWSGetPKCS7SignatureSM2CompletedEventArgs e);
    
    public partial class szcaWSGetPKCS7SignatureSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignatureValidatePkcs7SM2CompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7SM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7SM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSymDecodeStringCompletedEventHandler(object sender, szcaWSSymDecodeStringCompletedEventArgs e);
    
    public partial class szcaWSSymDecodeStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignatureStringCompletedEventHandler(object sender, szcaWSSignatureStringCompletedEventArgs e);
    
    public partial class szcaWSSignatureStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetEXCertInfoCompletedEventHandler(object sender, szcaGetEXCertInfoCompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaEnvelopForSM2CompletedEventHandler(object sender, szcaEnvelopForSM2CompletedEventArgs e);
    
    public partial class szcaEnvelopForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void rsaDeviceSignFileP1CompletedEventHandler(object sender, rsaDeviceSignFileP1CompletedEventArgs e);
    
    public partial class rsaDeviceSignFileP1CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetCertInfoForSM2CompletedEventHandler(object sender, szcaGetCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetCertInfoForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSCertificateValidateStringCompletedEventHandler(object sender, szcaWSCertificateValidateStringCompletedEventArgs e);
    
    public partial class szcaWSCertificateValidateStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSEnCryptStringCompletedEventHandler(object sender, szcaWSEnCryptStringCompletedEventArgs e);
    
    public partial class szcaWSEnCryptStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignatureValidatePkcs7FileForSM2CompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7FileForSM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7FileForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void rsaDeviceVerifyFilep7CompletedEventHandler(object sender, rsaDeviceVerifyFilep7CompletedEventArgs e);
    
    public partial class rsaDeviceVerifyFilep7CompletedEventArgs : EventArgs {
    }
    
    public delegate void rsaDeviceEnvelopCompletedEventHandler(object sender, rsaDeviceEnvelopCompletedEventArgs e);
    
    public partial class rsaDeviceEnvelopCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSValidateTSADateStringCompletedEventHandler(object sender, szcaWSValidateTSADateStringCompletedEventArgs e);
    
    public partial class szcaWSValidateTSADateStringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSCertValidateCompletedEventHandler(object sender, szcaWSCertValidateCompletedEventArgs e);
    
    public partial class szcaWSCertValidateCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetServerCertInfoCompletedEventHandler(object sender, szcaGetServerCertInfoCompletedEventArgs e);
    
    public partial class szcaGetServerCertInfoCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetRootCertInfoForSM2CompletedEventHandler(object sender, szcaGetRootCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetRootCertInfoForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaCheckAppLoginCompletedEventHandler(object sender, szcaCheckAppLoginCompletedEventArgs e);
    
    public partial class szcaCheckAppLoginCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSCertValidateSM2CompletedEventHandler(object sender, szcaWSCertValidateSM2CompletedEventArgs e);
    
    public partial class szcaWSCertValidateSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetCertInforeturnCompletedEventHandler(object sender, szcaGetCertInforeturnCompletedEventArgs e);
    
    public partial class szcaGetCertInforeturnCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignatureValidatePkcs7StringCompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7StringCompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7StringCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSCertificateValidateForCRLCompletedEventHandler(object sender, szcaWSCertificateValidateForCRLCompletedEventArgs e);
    
    public partial class szcaWSCertificateValidateForCRLCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetEXCertInfoForSM2CompletedEventHandler(object sender, szcaGetEXCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void rsaDeviceUnenvelopCompletedEventHandler(object sender, rsaDeviceUnenvelopCompletedEventArgs e);
    
    public partial class rsaDeviceUnenvelopCompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetServerCertInfoForSM2CompletedEventHandler(object sender, szcaGetServerCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetServerCertInfoForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSymCodeStringForSM2CompletedEventHandler(object sender, szcaWSSymCodeStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSSymCodeStringForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSignatureValidateSM2CompletedEventHandler(object sender, szcaWSSignatureValidateSM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidateSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetCertInforeturnForSM2CompletedEventHandler(object sender, szcaGetCertInforeturnForSM2CompletedEventArgs e);
    
    public partial class szcaGetCertInforeturnForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaWSSymDecodeStringForSM2CompletedEventHandler(object sender, szcaWSSymDecodeStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSSymDecodeStringForSM2CompletedEventArgs : EventArgs {
    }
    
    public delegate void szcaGetEXCertInfoSM2CompletedEventHandler(object sender, szcaGetEXCertInfoSM2CompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoSM2CompletedEventArgs : EventArgs {
    }
}
