/*
 * Defines the abstract contract that certificate-authority providers implement for certificate
 * access, signing and verification, hardware identifiers, bid-file creation and decryption, plus a
 * few concrete shared services. The only working code is logging and progress reporting. WriteLog
 * sends each message to the instance's LogInfo subscribers, or to ComFunction.ShowLog when none
 * are attached. UpdateProgressBar forwards to one static delegate shared by all instances. The
 * other properties only hold settings whose defaults come from field initialisers. No concrete
 * member calls an abstract one, so callers and subclasses decide the order in which init,
 * certificate and file methods run.
 */
using NorvoBex.TBFile;
using System;
using System.Collections.Generic;

namespace NorvoBex
{
     /// <summary>
     /// Subclasses must override every abstract member below to be instantiable. One DecryptFile
     /// overload is internal abstract, so a class in another assembly cannot derive from this one
     /// unless internals are visible to it.
     /// </summary>
     public  abstract class CABase
     {
         #region 成员
         #region 日志委托事件
         /// <summary>
         /// Signature every log subscriber must match; the level argument uses the nested LogLevel
         /// enum declared further down.
         /// </summary>
         public delegate void logDelegate(LogLevel loglevel, string info);
         /// <summary>
         /// Multicast backing delegate for the LogInfo event. It is null while nobody is
         /// subscribed, and WriteLog uses that null check to choose between subscribers and the
         /// fallback logger.
         /// </summary>
         private logDelegate LogInfoHandle;

         /// <summary>
         /// 日志事件
         /// </summary>
         public event logDelegate LogInfo
         {
             // Combining appends the handler to the chain, so subscribing the same method twice
             // makes WriteLog call it twice per message.
             add
             {
                 LogInfoHandle += value;
             }
             // Removing a handler that was never added leaves the chain unchanged; removing the
             // last one sets the delegate back to null, which switches WriteLog back to
             // ComFunction.ShowLog.
             remove
             {
                 LogInfoHandle -= value;
             }
         }
         #endregion

         #region websign
         /// <summary>
         /// Plain flag with a default of false; no member here reads it.
         /// </summary>
         private bool _UseCustomLayOut;
         public bool UseCustomLayOut
         {
             get { return _UseCustomLayOut; }
             set { _UseCustomLayOut = value; }
         }

         /// <summary>
         /// Defaults to true through the initialiser, so a fresh instance reports true until a
         /// caller sets it.
         /// </summary>
         private bool _IsIEBrowser = true;
         public bool IsIEBrowser
         {
             get { return _IsIEBrowser; }
             set { _IsIEBrowser = value; }
         }

         /// <summary>
         /// Null until assigned. The setter stores the caller's dictionary reference, so later
         /// changes the caller makes to that dictionary are visible through this property.
         /// </summary>
         private Dictionary<string, string> _ExtInfo;
         /// <summary>
         /// 扩展信息
         /// </summary>
         public Dictionary<string, string> ExtInfo
         {
             get { return _ExtInfo; }
             set { _ExtInfo = value; }
         }

         /// <summary>
         /// Starts at -1 rather than 0, so a caller can tell an instance whose value was never
         /// assigned from one explicitly set to 0.
         /// </summary>
         private int _IWebCA=-1;

         public int IWebCA
         {
             get { return _IWebCA; }
             set { _IWebCA = value; }
         }
         #endregion

         #region URL协议
         /// <summary>
         /// Default of true comes from this initialiser and is only what the base getter returns.
         /// </summary>
         private bool _URLProtocolSupport = true;
         /// <summary>
         /// Virtual, so a subclass may override the getter or setter to ignore or replace this
         /// backing field entirely.
         /// </summary>
         public virtual bool URLProtocolSupport
         {
             get { return _URLProtocolSupport; }
             set { _URLProtocolSupport = value; }
         }
         #endregion

         #region 发布进度条
         /// <summary>
         /// Progress callback signature: a step label plus a decimal percentage; nothing here
         /// limits the percentage to any range.
         /// </summary>
         public delegate void ProcessHandle(string stepName, decimal percent);
         /// <summary>
         /// Public static field rather than an event, so one handler chain is shared by all
         /// instances, and any code assigning it with = replaces every handler previously attached.
         /// </summary>
         public static ProcessHandle importProcess;

         #endregion
         #endregion

         #region 成员方法

         #region 更新进度条
         /// <summary>
         /// 更新进度条
         /// </summary>
         /// <param name="stepName">步骤名称</param>
         /// <param name="percent">所占百分比</param>
         public static void UpdateProgressBar(string stepName, decimal percent)
         {
             // When no handler is assigned, progress updates are dropped without error.
             if (importProcess != null)
             {
                 // Invokes each handler in the chain in the order it was added, on the calling
                 // thread.
                 importProcess(stepName, percent);//通过进度条委托通知进度条更新
             }
         }
         #endregion

         #region 旧版
         #region 日志处理
         /// <summary>
         /// 动态显示日志
         /// </summary>
         public void ShowLog(string p)
         {
             // Always logs at Info level; use WriteLog directly to choose another level.
             this.WriteLog(LogLevel.Info, p);
         }

         /// <summary>
         /// 写日志
         /// </summary>
         public void WriteLog(LogLevel loglevel, string info)
         {
             // When at least one subscriber is attached, the message goes only to subscribers and
             // ComFunction.ShowLog is skipped entirely.
             if (LogInfoHandle != null)
             {
                 LogInfoHandle(loglevel, info);
             }
             else
             {
                 // Fallback path used only when no handler is attached to LogInfo.
                 ComFunction.ShowLog(loglevel, info);
             }
         }

         /// <summary>
         /// Underlying values follow declaration order (Info 0, Warn 1, Debug 2, Error 3), so Debug
         /// compares greater than Warn; numeric comparisons on this enum do not follow severity.
         /// </summary>
         public enum LogLevel
         {
             Info,
             Warn,
             Debug,
             Error
         }
         #endregion

         #region 调用接口方法
         /// <summary>
         /// The three StringBuilder hooks and the two string hooks after them let each provider
         /// supply its own text; the base class never calls them or inspects what they return.
         /// </summary>
         public abstract System.Text.StringBuilder EpClientJS();

         public abstract System.Text.StringBuilder EpClientObj();

         public abstract System.Text.StringBuilder EpClientJS4JS();

         public abstract string EpClientAxdName();  

         public abstract string ZhengShuType();

         /// <summary>
         /// Array length and contents are left entirely to the subclass; nothing here requires a
         /// non-empty result.
         /// </summary>
         public abstract string[] GetProgID();

         /// <summary>
         /// CA初始化
         /// </summary>
         /// <param name="CAType">CA类型</param>
         /// <returns>1为成功，-1为失败</returns>
         public abstract int CAInit(int CAType);

         /// <summary>
         /// CA关闭
         /// </summary>
         public abstract void CAClose();

         /// <summary>
         /// 证书初始化
         /// </summary>
         /// <param name="CertType">CA类型
         /// 	0:	系统默认方式
         ///	    1:	从证书文件中获得
         ///	    2:	从用户证书ID中查找
         ///	    3:	从用户证书关键信息(DN，SN，Issue)中查找
         /// </param>
         /// <param name="szSignCert">签名证书</param>
         /// <param name="szEncCert">加密证书</param>
         /// <returns>1为成功，-1为失败</returns>
         public abstract int CertInit(int CertType, string szSignCert, string szEncCert);

         /// <summary>
         /// 得到证书的有效期（格式YYYY-MM-DD）
         /// </summary>
         public abstract string GetCertValidDate();

         /// <summary>
         /// 得到DN
         /// </summary>
         public abstract string GetCertDN(string WhichDN);

         /// <summary>
         /// 获取组织机构全路线
         /// </summary>
         public abstract string GetCertUnitName();

         /// <summary>
         /// 得到证书序列号
         /// </summary>
         public abstract string GetCertSN();

         /// <summary>
         /// 获取证书上下文
         /// </summary>
         public abstract string GetCertConext();

         //获取加密使用的证书
         public abstract string GetCertEncrypt();

         /// <summary>
         /// 获取签名明文
         /// </summary>
         /// <param name="license">授权码</param>
         public abstract string GetSignatureInfo(string license = "");
         /// <summary>
         /// 得到证书的公钥ID
         /// </summary>
         public abstract string GetCertSKID();

         //获取Mac地址
         public abstract string GetMACAddr();

         //获取硬盘唯一编码
         public abstract string GetHardDiskID();

         //获取CPUID
         public abstract string GetCPUID();

         //返回机器码信息,用"|"隔开,返回格式：+pMACAddress+"|"+HardDiskID+"|"+CPUID+"|"+seed; seed:随机种子
         public abstract string GetCurrentMachineKey();

         //返回机器码信息,用"|"隔开,返回格式：+pMACAddress+"|"+HardDiskID+"|"+CPUID
         public abstract string GetCurrentMachineKeyExt();
         //返回机器码信息,用"|"隔开,返回格式：+pMACAddress+"|"+HardDiskID+"|"+CPUID
         public abstract string GetCurrentMachineKeyAll();

         ///获取主板序列号
         public abstract string GetMotherBoardSerialNumber();

         ///获取BIOSID
         public abstract string GetBiosID();

         ///获取用来存储证书的文件
         public abstract string GetPin();

         ///存储证书
         public abstract void SetPin(string pwd, string pinflag);

         /// <summary>
         /// 签名
         /// </summary>
         /// <param name="strData">文本文件</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         public abstract string SignData(string strData, short nDigest);

         /// <summary>
         /// 验证签名
         /// </summary>
         /// <param name="strOrgData">文本文件</param>
         /// <param name="strCer">签名者证书</param>
         /// <param name="StrDs">签名值</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="strAddress">url</param>
         /// <param name="intPort">端口, 如8080</param>
         /// <param name="intSerVerify"> 1时表示服务器验证,0时表示本地验证</param>
         public abstract string DataVerify(string strOrgData,string strCer,string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify);

         /// <summary>
         /// Takes only data, certificate and signature value. Unlike DataVerify there is no digest,
         /// address, port or mode argument, so any such choices are fixed by the implementation.
         /// </summary>
         public abstract string DataVerifyOnServer(string OrgDate, string Cer, string Ds );

         /// <summary>
         /// Same three inputs as DataVerifyOnServer; only the name separates the two, and the
         /// result is still returned as a string.
         /// </summary>
         public abstract string DataVerifyOnServerJsonModel(string OrgDate, string Cer, string Ds);

         /// <summary>
         /// 文件签名
         /// </summary>
         public abstract string SignFile(string strFileName, WelveLioType.EpCreateTBFileHashMode nDigest);
         
         /// <summary>
         /// 验证文件签名
         /// </summary>
         /// <param name="strFileName">原文件</param>
         /// <param name="strCer">签名者证书</param>
         /// <param name="StrDs">签名值</param>
         /// <param name="nDigest">hash算法0-MD5;1=SHA1</param>
         /// <param name="strAddress">url</param>
         /// <param name="intPort">端口, 如8080</param>
         /// <param name="intSerVerify"> 1时表示服务器验证,0时表示本地验证</param>
         public abstract string FileVerify(string strFileName, string strCer, string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify);

         //处理业务系统请求
         public abstract RtnMsg ProcessTBFileRequest(TBFileCAContext request);

         /// <summary>
         /// 检查证书是否过期或者是否未生效,true为异常，false为正常
         /// </summary>
         public abstract bool IsCheckOverdue();

         /// <summary>
         /// 校验证书的Pin密码,key控件返回1,conext返回2
         /// </summary>
         public abstract int CheckUserPin(string StrPwd);

         //获取证书类型
         public abstract int GetCerType();

         //获取设备号
         public abstract string GetDeviceNum();

         /// <summary>
         /// Licence-taking variant of GetDeviceNum; each subclass decides whether the licence
         /// changes the number returned.
         /// </summary>
         public abstract string GetDeviceNumWithLic(string licence);

         //获取设备厂商
         public abstract string GetDevCompany();

         /// <summary>
         /// 对Root目录文件做过检验
         /// </summary>
         /// <returns>true--需要检验</returns>
         public abstract bool NeedRootCheck();

         // 大于高保级证书做高保级功能，小于做普通功能
         public abstract int CheckPinLevel();

         /// <summary>
         /// Returns a flag the base class never reads; its meaning is set by each subclass.
         /// </summary>
         public abstract bool IsSilentInstall();

         //获取证书Subject字段
         public abstract string GetCertSubject();

         //是否需要检验获取证书SN机制
         public abstract bool IsNeedCheckGetCertSN();

         //是否需要检验证书加密机制
         public abstract bool IsNeedCheckCertEncrypt(); 

         //CA相关修复
         public abstract int Repair4D2(int repairType);

         /// <summary>
         /// Returns a string with no documented format; callers must rely on the concrete provider
         /// for its layout.
         /// </summary>
         public abstract string  GetUnitOrgNum();

         //获取证书上线绑定的用户信息名称
         public abstract string ClientSignCertAllCN();
  
         // 取个人保险箱的证书的DN中的Unit的结果
         public abstract string GetUnitNameForPersonKey(); 

         /// <summary>
         /// The ext argument is passed through unchanged to the subclass; the base class adds no
         /// validation or default.
         /// </summary>
         public abstract string GetSealInfo(string ext);

         /// <summary>
         /// 获取私有域层次的分割符
         /// </summary>
         public abstract string GetSeparatorC();


         /// <summary>
         /// Companion to GetSeparatorC; the two are overridden separately, so a provider may return
         /// different separators from each.
         /// </summary>
         public abstract string GetSeparator();

        #region 创建投标文件



         //创建投标文件的方法
         public abstract RtnMsg CreateTBFile(Dictionary<string, string> dicParam);

         /// <summary>
         /// 创建质疑
         /// </summary>
         public abstract RtnMsg CreateZBFile(Dictionary<string, string> dicParam);



         /// <summary>
         /// 投标文件做多份签名验签(保修服务名单，控制价)
         /// </summary>
         public abstract string CreateLastTBFileExt(string strOrgFilePaths, int OrgFileCount, string strTBFilePath, string strZBDLCertPath, string strTRBCertsPath, string strZBBCertPath, int ZBBCertsCount, int intCryptType, int nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion);

         /// <summary>
         /// 生成最终的投标文件
         /// </summary>
         /// <param name="strOrgFilePath">招标文件路径</param>
         /// <param name="strTBFilePath">相对路径</param>
         /// <param name="strCertPath">证书路径</param>
         /// <param name="intCryptType">加密类型 -1 不加密 0撤换标文件加密 1所有加密</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="TBFileGuid">投标文件唯一ID</param>
         /// <param name="FileGLGuid">招标文件、预算书文件唯一ID</param>
         /// <param name="strBiaoDuanNo">标段编号，普通标的传入</param>
         /// <param name="strBiaoDuanName">标段名称，普通标的传入</param>
         /// <param name="strVersion">版本控制信息：一般可传入版本号，以便将来需要对格式进行改变</param>
         /// <param name="strSoftVersion">
         /// 软件系统信息，具体包括：
         /// 1、能力验证系统版本号,如WelveLio4.0.0
         /// 2、个性化签章系统版本号,如WelveLioi4.0.0
         /// 3、投标软件版本号,如EPointTB4.0.3（主版本号为4为必须，其他可变）
         /// 其中每个版本号用分号进行分割
         /// </param>
         /// <param name="strSoftVersionHash">软件版本的哈希值</param>
         public abstract string CreateLastTBFile(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid,string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash);

         //加密直接存储编辑区数据
         public abstract string CreateLastTBFileJSZX(string strOrgFilePath, string strTBFilePath, string strCertPath,string strZXCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash);

         //加密直接存储全文和政府招标文件
         public abstract string CreateLastTBFileZJS(string strOrgFilePath, string strTBFilePath, string strCertPath, string strZJSCertPath,int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);

         /// <summary>
         /// 加密直接存储全文和政府招标文件
         /// </summary>
         public abstract string CreateLastTBFileZJS(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, string strZJSCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);

         /// <summary>
         /// Count overload: the int is inserted right after the original path and before the target
         /// path. Callers passing arguments by position must keep this order, which the ZJS, SM2,
         /// 3DES and HB count overloads share.
         /// </summary>
         public abstract string CreateLastTBFile(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);


         /// <summary>
         /// 创建最终投标文件(可以对多个附件进行加密)
         /// 该加密投标文件比较灵活
         /// </summary>
         /// <param name="strOrgFilePath">原始投标文件路径，多个用分号分隔</param>
         /// <param name="strTBFilePath">加密后投标文件</param>
         /// <param name="strCertPath">投标人证书路径</param>
         /// <param name="intCryptType">加密标识 1表示技术标加密，非1表示不加密</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="TBFileGuid">投标文件的唯一ID</param>
         /// <param name="FileGLGuid">招标文件、预算书文件唯一ID</param>
         /// <param name="strBiaoDuanNo">标段编号</param>
         /// <param name="strBiaoDuanName">标段名称</param>
         /// <param name="strVersion">版本号</param>
         /// <param name="strSoftVersion">软件版本</param>
         /// <param name="strSoftVersionHash">软件版本的哈希值</param>
         /// <param name="strPMName">项目经理姓名</param>
         public abstract string CreateLastTBFileMore(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash, string strPMName);

        /// <summary>
        /// 创建最终能力验证文件
        /// </summary>
        /// <param name="nDigest">0-MD5;1=SHA1，使用MD5</param>
        public abstract string CreateLastTBFile_NJSL(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,  string strFileType,string strPMName);

         /// <summary>
         /// 创建最终投标文件
         /// 采用SM等加密算法直接对文件进行加密，SM2直接对文件，SM3Hash扩展用
         /// </summary>
         /// <param name="strOrgFilePath">招标文件路径</param>
         /// <param name="strTBFilePath">相对路径</param>
         /// <param name="strCertPath">证书路径</param>
         /// <param name="intCryptType">加密类型 -1 不加密 0撤换标文件加密 1所有加密</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="TBFileGuid">投标文件唯一ID</param>
         /// <param name="FileGLGuid">招标文件、预算书文件唯一ID</param>
         /// <param name="strBiaoDuanNo">标段编号，普通标的传入</param>
         /// <param name="strBiaoDuanName">标段名称，普通标的传入</param>
         /// <param name="strVersion">版本控制信息：一般可传入版本号，以便将来需要对格式进行改变</param>
         /// <param name="strSoftVersion">
         /// 软件系统信息，具体包括：
         /// 1、能力验证系统版本号,如WelveLio4.0.0
         /// 2、个性化签章系统版本号,如WelveLioi4.0.0
         /// 3、投标软件版本号,如EPointTB4.0.3（主版本号为4为必须，其他可变）
         /// 其中每个版本号用分号进行分割
         /// </param>
         /// <param name="strSoftVersionHash">软件版本的Hash值</param>
         public abstract string CreateLastTBFile_SM2(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash);



         /// <summary>
         /// 创建最终投标文件
         /// 采用SM等加密算法直接对文件进行加密，SM2直接对文件，SM3Hash扩展用
         /// </summary>
         public abstract string CreateLastTBFile_SM2(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);
         /// <summary>
         /// 创建最终过渡期投标文件
         /// </summary>
         /// <param name="strOrgFilePath">招标文件路径</param>
         /// <param name="strTBFilePath">相对路径</param>
         /// <param name="strCertPath">证书路径</param>
         /// <param name="intCryptType">加密类型 -1 不加密 0撤换标文件加密 1所有加密</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="TBFileGuid">投标文件唯一ID</param>
         /// <param name="FileGLGuid">招标文件、预算书文件唯一ID</param>
         /// <param name="strBiaoDuanNo">标段编号，普通标的传入</param>
         /// <param name="strBiaoDuanName">标段名称，普通标的传入</param>
         /// <param name="strVersion">版本控制信息：一般可传入版本号，以便将来需要对格式进行改变</param>
         /// <param name="strSoftVersion">
         /// 软件系统信息，具体包括：
         /// 1、能力验证系统版本号,如WelveLio4.0.0
         /// 2、个性化签章系统版本号,如WelveLioi4.0.0
         /// 3、投标软件版本号,如EPointTB4.0.3（主版本号为4为必须，其他可变）
         /// 其中每个版本号用分号进行分割
         /// </param>
         /// <param name="strSoftVersionHash">软件版本的Hash值</param>
         public abstract string CreateLastTBFile_Old(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion,string strSoftVersionHash);


         /// <summary>
         /// 代写，用于3des加密投标文件
         /// 【int intCryptType】参数值为2，只加密不带签名
         /// </summary>
         public abstract string CreateLastTBFile_3DES(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);

         /// <summary>
         /// 代写，用于3des加密投标文件
         /// 【int intCryptType】参数值为2，只加密不带签名
         /// </summary>
         public abstract string CreateLastTBFile_3DES(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);
         /// <summary>
         /// 创建最终投标文件，
         /// 口令输入包括上面请求中招标文件和每个招标文件的口令输入，对口令进行加密后在最终投标文件中保留投标文件的加密口令和招标文件的解密口令
         /// </summary>
         /// <param name="strOrgFilePath">招标文件路径</param>
         /// <param name="strTBFilePath">相对路径</param>
         /// <param name="strPwd">口令</param>
         /// <param name="strCertPath">证书路径</param>
         /// <param name="intCryptType">加密类型 -1 不加密 0撤换标文件加密 1所有加密</param>
         /// <param name="nDigest">摘要算法0-MD5;1=SHA1</param>
         /// <param name="TBFileGuid">投标文件唯一ID</param>
         /// <param name="FileGLGuid">招标文件、预算书文件唯一ID</param>
         /// <param name="strBiaoDuanNo">标段编号，普通标的传入</param>
         /// <param name="strBiaoDuanName">标段名称，普通标的传入</param>
         /// <param name="strVersion">版本控制信息：一般可传入版本号，以便将来需要对格式进行改变</param>
         /// <param name="strSoftVersion">
         /// 软件系统信息，具体包括：
         /// 1、能力验证系统版本号,如WelveLio4.0.0
         /// 2、个性化签章系统版本号,如WelveLioi4.0.0
         /// 3、投标软件版本号,如EPointTB4.0.3（主版本号为4为必须，其他可变）
         /// 其中每个版本号用分号进行分割
         /// </param>
         /// <param name="strSoftVersionHash">软件版本的Hash值</param>
         public abstract string CreateLastTBFile_HB(string strOrgFilePath, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);

         /// <summary>
         /// Here the file count sits after the original path while strPwd stays after the target
         /// path, matching the non-count HB overload in everything but the added int.
         /// </summary>
         public abstract string CreateLastTBFile_HB(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash);
        #endregion

        
         /// <summary>
        /// 解密文件
        /// 此方法支持3个密钥对文件进行解密,默认使用PDF格式进行解密
        /// </summary>
        /// <param name="strEncName">加密文件</param>
        /// <param name="strSourceFile">解密后文件</param>
        /// <param name="strSK">加解密密钥,可能有多个，使用分号分隔</param>
        /// <param name="Algorithm">使用的算法枚举类型</param>
        /// <param name="iTechOrEconFlag">是否是技术标/经济标 0-全文加密 1-技术标 2-商务标</param>
        /// <param name="iTotalFileCount">加密投标文件包括的文件数量,如果没有其他附件,则为1; 如果是-1,默认为1</param>
        /// <param name="strMajorVersion">系统版本</param>
        /// <param name="orgFileType">源文件类型</param>
        /// <param name="iStartPos">解密文件偏移量 起始位置从0开始,解密后文件如果包含附件，需要填入此偏移量</param>
        public abstract string DecryptFile(string strEncName, string strSourceFile, string strSK,
            WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount,
            string strMajorVersion = "3", WelveLioType.EpCreateTBFileOrgFileType orgFileType = WelveLioType.EpCreateTBFileOrgFileType.OrgFile, long iStartPos = 0);
         
    
         /// <summary>
         /// Marked obsolete; its attribute message points callers to the algorithm-based
         /// DecryptFile overload. It returns bool rather than the string result of that overload.
         /// </summary>
         [Obsolete("请产品组删除,DecryptFile(string strEncFile, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount)方法")]
         public abstract bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify);

         /// <summary>
         /// Internal and obsolete. Only the extra technical/economic flag distinguishes it from the
         /// public four-argument overload.
         /// </summary>
         [Obsolete("请产品组删除,DecryptFile(string strEncFile, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount)方法")]
         internal abstract bool DecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify, int iTechOrEconFlag);

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="strEncFiles">加密文件</param>
        /// <param name="strSourceFile">解密后文件</param>
        /// <param name="strSKs">生成密钥，是加密密钥还是解密密钥视情形而定</param>
        /// <param name="SrcFileCount">加密投标文件包括的文件数量:若为-1由组件自行确定</param>
        /// <param name="strVerify">待校验的摘要文件 document.cry</param>
        public abstract bool DecryptFileEx(string strEncFiles, string strSourceFile, string strSKs, int SrcFileCount, string strVerify);

         /// <summary>
         /// 生成投标文件加密密钥
         /// 加密已签名的投标文件，三个密钥单独加密
         /// </summary>
         /// <param name="strData">动态验证码</param>
         /// <param name="strCertPath">投标人证书</param>
         public abstract string GetEncryptSK(string strData, string strCertPath); 

        /// <summary>
        /// 生成投标文件解密密钥
        /// </summary>
        /// <param name="strData">动态验证码</param>
        public abstract string GetDecryptSK(string strData); 

        /// <summary>
        /// 加密字符串
        /// </summary>
        public abstract string EncryptStr(string Mac, string Pwd);

        /// <summary>
        /// 十六进制加密
        /// </summary>
        public abstract string EncryptStr(string Mac, string Pwd, System.Text.Encoding encoding);
         
        //解密
        public abstract  string DecryptEx(string MacCry, System.Text.StringBuilder strOut);

        //是否是个人钥匙
        public abstract bool IsPersionalKey(); 

        //解密服务器加密字符串
        public abstract string DecryptDataOnServer(string strData); 

        /// <summary>
        /// Protected, so only subclasses can construct an instance. Field initialisers (IsIEBrowser
        /// true, IWebCA -1, URLProtocolSupport true) run before this empty body, and the log
        /// delegate and ExtInfo start null.
        /// </summary>
        protected CABase() {
        }
         
         /// <summary>
         /// Returns a dictionary whose keys and values are defined entirely by the subclass.
         /// </summary>
         public abstract Dictionary<string,string>  T_SignInfo();

         [Obsolete("不具备通用意义的，不要加了")]
         public abstract string   CheckKey();

         [Obsolete("是否具备通用意义的，不要加了")]
         public abstract string CheckCert();

         /// <summary>
         /// Takes Base64 certificate text and a WelveLioType.X509Struct selector; the attribute
         /// message tells callers not to keep using it.
         /// </summary>
         [Obsolete("代码逻辑一塌糊涂，不允许继续用！")]
         public abstract string GetCertContent(string strBase64,WelveLioType.X509Struct type);

         /// <summary>
         /// In an override of CAInit whose parameter keeps the name CAType, that name refers to the
         /// int parameter, so calling this method there needs this.CAType().
         /// </summary>
         public abstract int  CAType();

         /// <summary>
         /// Returns the WelveLioType.EpCertType enum, while GetCerType returns a plain int; the two
         /// are overridden independently.
         /// </summary>
         public abstract WelveLioType.EpCertType  CertType();

         /// <summary>
         /// Obsolete; its message directs callers to GetCertType instead.
         /// </summary>
         [Obsolete("不要再用了，应该去用GetCertType")]
         public abstract bool CheckZBRCerType(string strZBRCerBase64);

         /// <summary>
         /// Works on raw certificate bytes rather than the instance's loaded certificate; also
         /// marked obsolete.
         /// </summary>
         [Obsolete("即将删除，请联系CA")]
         public abstract string GetCertType(byte[] bysCert); 

         /// <summary>
         /// Unlike the other CreateLastTBFile variants it takes no crypt-type argument and adds a
         /// FileType string before strSoftVersion.
         /// </summary>
         [Obsolete("即将删除，请联系CA")]
         public abstract string CreateLastTBFileNoEnCryt(string strOrgFilePath, string strTBFilePath, string strCertPath, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion,string FileType, string strSoftVersion);

         /// <summary>
         /// Returns a string whose format is set by the subclass.
         /// </summary>
         public abstract string GetIssuer();

         //密钥更新
         public abstract string RenewalKey(int mode,string strJson);

         //是否需要证书解密测试
         public abstract bool IsNeedTestDecrypt();
       /// <summary>
       /// The SM3 pair below hashes either a string or a file at a given path; the SM4 pair takes a
       /// string plus input and output paths and returns an int status whose values are set by each
       /// subclass.
       /// </summary>
       public abstract string GenRandom_Key(int KeyLen);
        public abstract string SM3Data(string strData);
        public abstract string SM3File(string Fielpath);
        public abstract int SM4EncryptFile(string strData, string inFilepath, string outFilepath);
        public abstract int SM4DecryptFile(string strData, string inFilepath, string outFilepath);
        #endregion
        #endregion
        #endregion
    }
}
