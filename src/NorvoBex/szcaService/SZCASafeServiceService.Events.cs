namespace NorvoBex.szcaService {
    using System.ComponentModel;
    
    
    public partial class SZCASafeServiceService {
        
        private szcaWSGetPKCS7SignatureStringForSM2CompletedEventHandler pkcs7SignStringSm2Handler;
        
        private szcaGetCertInfoCompletedEventHandler certInfoHandler;
        
        private rsaDeviceSignP1CompletedEventHandler rsaDeviceSignP1Handler;
        
        private getExtValFromP1CompletedEventHandler extValFromP1Handler;
        
        private szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventHandler signValidatePkcs7Sm2ReturnHandler;
        
        private szcaWSDecryptStringCompletedEventHandler decryptStringHandler;
        
        private szcaWSGetPKCS7SignatureSM2CompletedEventHandler pkcs7SignatureSm2Handler;
        
        private szcaWSSignatureValidatePkcs7SM2CompletedEventHandler signatureValidatePkcs7Sm2Handler;
        
        private szcaWSSymDecodeStringCompletedEventHandler symDecodeStringHandler;
        
        private szcaWSSignatureStringCompletedEventHandler signatureStringHandler;
        
        private szcaGetEXCertInfoCompletedEventHandler gdNceg69OR;
        
        private szcaEnvelopForSM2CompletedEventHandler envelopForSm2Handler;
        
        private rsaDeviceSignFileP1CompletedEventHandler rsaDeviceSignFileP1Handler;
        
        private szcaGetCertInfoForSM2CompletedEventHandler certInfoForSm2Handler;
        
        private szcaWSCertificateValidateStringCompletedEventHandler PencKbiu2O;
        
        private szcaWSEnCryptStringCompletedEventHandler enCryptStringHandler;
        
        private szcaWSSignatureValidatePkcs7FileForSM2CompletedEventHandler signatureValidatePkcs7FileSm2Handler;
        
        private rsaDeviceVerifyFilep7CompletedEventHandler rsaDeviceVerifyFilep7Handler;
        
        private rsaDeviceEnvelopCompletedEventHandler rsaDeviceEnvelopHandler;
        
        private szcaWSValidateTSADateStringCompletedEventHandler tsaDateValidateHandler;
        
        private szcaWSCertValidateCompletedEventHandler certValidateHandler;
        
        private szcaGetServerCertInfoCompletedEventHandler serverCertInfoHandler;
        
        private szcaGetRootCertInfoForSM2CompletedEventHandler rootCertInfoSm2Handler;
        
        private szcaCheckAppLoginCompletedEventHandler appLoginHandler;
        
        private szcaWSCertValidateSM2CompletedEventHandler certValidateSm2Handler;
        
        private szcaGetCertInforeturnCompletedEventHandler certInfoReturnHandler;
        
        private szcaWSSignatureValidatePkcs7StringCompletedEventHandler rVBcurW3gm;
        
        private szcaWSCertificateValidateForCRLCompletedEventHandler certificateValidateCrlHandler;
        
        private szcaGetEXCertInfoForSM2CompletedEventHandler yorcrLsnv1;
        
        private rsaDeviceUnenvelopCompletedEventHandler rsaDeviceUnenvelopHandler;
        
        private szcaGetServerCertInfoForSM2CompletedEventHandler serverCertInfoSm2Handler;
        
        private szcaWSSymCodeStringForSM2CompletedEventHandler symCodeStringSm2Handler;
        
        private szcaWSSignatureValidateSM2CompletedEventHandler signatureValidateSm2Handler;
        
        private szcaGetCertInforeturnForSM2CompletedEventHandler KrecVThY1E;
        
        private szcaWSSymDecodeStringForSM2CompletedEventHandler symDecodeStringSm2Handler;
        
        private szcaGetEXCertInfoSM2CompletedEventHandler exCertInfoSm2Handler;
    }
    
    public delegate void szcaWSGetPKCS7SignatureStringForSM2CompletedEventHandler(object sender, szcaWSGetPKCS7SignatureStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSGetPKCS7SignatureStringForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSGetPKCS7SignatureStringForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetCertInfoCompletedEventHandler(object sender, szcaGetCertInfoCompletedEventArgs e);
    
    public partial class szcaGetCertInfoCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetCertInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void rsaDeviceSignP1CompletedEventHandler(object sender, rsaDeviceSignP1CompletedEventArgs e);
    
    public partial class rsaDeviceSignP1CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal rsaDeviceSignP1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void getExtValFromP1CompletedEventHandler(object sender, getExtValFromP1CompletedEventArgs e);
    
    public partial class getExtValFromP1CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal getExtValFromP1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventHandler(object sender, szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventArgs e);
    
    public partial class szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignValidatePkcs7SM2ReturnDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSDecryptStringCompletedEventHandler(object sender, szcaWSDecryptStringCompletedEventArgs e);
    
    public partial class szcaWSDecryptStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSDecryptStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSGetPKCS7SignatureSM2CompletedEventHandler(object sender, szcaWSGetPKCS7SignatureSM2CompletedEventArgs e);
    
    public partial class szcaWSGetPKCS7SignatureSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSGetPKCS7SignatureSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignatureValidatePkcs7SM2CompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7SM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7SM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignatureValidatePkcs7SM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSymDecodeStringCompletedEventHandler(object sender, szcaWSSymDecodeStringCompletedEventArgs e);
    
    public partial class szcaWSSymDecodeStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSymDecodeStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignatureStringCompletedEventHandler(object sender, szcaWSSignatureStringCompletedEventArgs e);
    
    public partial class szcaWSSignatureStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignatureStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetEXCertInfoCompletedEventHandler(object sender, szcaGetEXCertInfoCompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetEXCertInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaEnvelopForSM2CompletedEventHandler(object sender, szcaEnvelopForSM2CompletedEventArgs e);
    
    public partial class szcaEnvelopForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaEnvelopForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void rsaDeviceSignFileP1CompletedEventHandler(object sender, rsaDeviceSignFileP1CompletedEventArgs e);
    
    public partial class rsaDeviceSignFileP1CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal rsaDeviceSignFileP1CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetCertInfoForSM2CompletedEventHandler(object sender, szcaGetCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetCertInfoForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetCertInfoForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSCertificateValidateStringCompletedEventHandler(object sender, szcaWSCertificateValidateStringCompletedEventArgs e);
    
    public partial class szcaWSCertificateValidateStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSCertificateValidateStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSEnCryptStringCompletedEventHandler(object sender, szcaWSEnCryptStringCompletedEventArgs e);
    
    public partial class szcaWSEnCryptStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSEnCryptStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignatureValidatePkcs7FileForSM2CompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7FileForSM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7FileForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignatureValidatePkcs7FileForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void rsaDeviceVerifyFilep7CompletedEventHandler(object sender, rsaDeviceVerifyFilep7CompletedEventArgs e);
    
    public partial class rsaDeviceVerifyFilep7CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal rsaDeviceVerifyFilep7CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void rsaDeviceEnvelopCompletedEventHandler(object sender, rsaDeviceEnvelopCompletedEventArgs e);
    
    public partial class rsaDeviceEnvelopCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal rsaDeviceEnvelopCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSValidateTSADateStringCompletedEventHandler(object sender, szcaWSValidateTSADateStringCompletedEventArgs e);
    
    public partial class szcaWSValidateTSADateStringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSValidateTSADateStringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSCertValidateCompletedEventHandler(object sender, szcaWSCertValidateCompletedEventArgs e);
    
    public partial class szcaWSCertValidateCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSCertValidateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetServerCertInfoCompletedEventHandler(object sender, szcaGetServerCertInfoCompletedEventArgs e);
    
    public partial class szcaGetServerCertInfoCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetServerCertInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetRootCertInfoForSM2CompletedEventHandler(object sender, szcaGetRootCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetRootCertInfoForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetRootCertInfoForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaCheckAppLoginCompletedEventHandler(object sender, szcaCheckAppLoginCompletedEventArgs e);
    
    public partial class szcaCheckAppLoginCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaCheckAppLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSCertValidateSM2CompletedEventHandler(object sender, szcaWSCertValidateSM2CompletedEventArgs e);
    
    public partial class szcaWSCertValidateSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSCertValidateSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetCertInforeturnCompletedEventHandler(object sender, szcaGetCertInforeturnCompletedEventArgs e);
    
    public partial class szcaGetCertInforeturnCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetCertInforeturnCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignatureValidatePkcs7StringCompletedEventHandler(object sender, szcaWSSignatureValidatePkcs7StringCompletedEventArgs e);
    
    public partial class szcaWSSignatureValidatePkcs7StringCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignatureValidatePkcs7StringCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSCertificateValidateForCRLCompletedEventHandler(object sender, szcaWSCertificateValidateForCRLCompletedEventArgs e);
    
    public partial class szcaWSCertificateValidateForCRLCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSCertificateValidateForCRLCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetEXCertInfoForSM2CompletedEventHandler(object sender, szcaGetEXCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetEXCertInfoForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void rsaDeviceUnenvelopCompletedEventHandler(object sender, rsaDeviceUnenvelopCompletedEventArgs e);
    
    public partial class rsaDeviceUnenvelopCompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal rsaDeviceUnenvelopCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetServerCertInfoForSM2CompletedEventHandler(object sender, szcaGetServerCertInfoForSM2CompletedEventArgs e);
    
    public partial class szcaGetServerCertInfoForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetServerCertInfoForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSymCodeStringForSM2CompletedEventHandler(object sender, szcaWSSymCodeStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSSymCodeStringForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSymCodeStringForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSignatureValidateSM2CompletedEventHandler(object sender, szcaWSSignatureValidateSM2CompletedEventArgs e);
    
    public partial class szcaWSSignatureValidateSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSignatureValidateSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetCertInforeturnForSM2CompletedEventHandler(object sender, szcaGetCertInforeturnForSM2CompletedEventArgs e);
    
    public partial class szcaGetCertInforeturnForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetCertInforeturnForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaWSSymDecodeStringForSM2CompletedEventHandler(object sender, szcaWSSymDecodeStringForSM2CompletedEventArgs e);
    
    public partial class szcaWSSymDecodeStringForSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaWSSymDecodeStringForSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    public delegate void szcaGetEXCertInfoSM2CompletedEventHandler(object sender, szcaGetEXCertInfoSM2CompletedEventArgs e);
    
    public partial class szcaGetEXCertInfoSM2CompletedEventArgs : AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal szcaGetEXCertInfoSM2CompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
}
