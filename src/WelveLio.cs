/*
 * Routes certificate, signing, verification, file-building and machine-identification calls to one
 * backend picked by an integer type code. CAInit records the code in currentCAType and stores the
 * instance from GetCAInstance in the shared cABase field, and most wrappers below then forward
 * their arguments unchanged to that field. GetCAInstance maps each code to a backend class through
 * a long if/else chain. For several codes it picks between two classes depending on whether an
 * ASP.NET request context exists, and it falls back to a reflection lookup by enum name. The
 * GetCAInstance overload that takes extInfo can swap in the URL-protocol backend for non-IE
 * browsers. Several methods never read cABase: the CreateZB/DY/BD family builds its own CaVendor2
 * backend, the machine, seal and file helpers call NorvoBex.ComFunction, and the type-code
 * verifiers build a one-off instance.
 */
using System;
using System.Management;
using System.Text;
using System.Web;
using System.Reflection;
using System.Collections.Generic;
using NorvoBex;

/// <summary>
/// MSPKI与HBCA都适用组件
/// </summary>
public class WelveLio
{
    #region "所有调用方法"

    /// <summary>
    /// Backend shared by every static wrapper in this class. It stays null until CAInit assigns
    /// it. It is also null when the type code maps to no backend. Each wrapper dereferences it without a check, so calling one first
    /// throws NullReferenceException.
    /// </summary>
    public static CABase cABase;

    /// <summary>
    /// 控制 没有CA控件时候 touch hash等几个方法直接返回
    /// </summary>
    private static int currentCAType = -1;

    /// <summary>
    /// Type code that GetCAInstance compares against to return the URL-protocol backend, and that
    /// the extInfo overload passes when it swaps backends. It is a mutable static field, not a
    /// constant, so reassigning it changes which code reaches that branch. The chain tests its
    /// literal codes first, so a value equal to an earlier literal such as 54 would be caught by
    /// that earlier branch and never reach the URL-protocol branch.
    /// </summary>
    public static int CATYPE_URLPROTOCOL = 999;

    /// <summary>
    /// Per-instance option map that only setExtInfo and getExtInfo read and write. It is separate
    /// from the static state that the wrappers use. The static GetCAInstance overload has a
    /// parameter with the same name, but it never touches this field.
    /// </summary>
    private Dictionary<string, string> extInfo;

    /// <summary>
    /// 初始化方法   
    /// </summary>
    /// <param name="CAType">CA类型号</param>
    public static int CAInit(int CAType)
    {
        // The code is recorded before the backend is built, so currentCAType holds the new value
        // even when GetCAInstance returns null. EpCertInit and CheckKey branch on this value
        // rather than on the backend object.
        currentCAType = CAType;
        // Overwrites any backend from an earlier CAInit without calling its CAClose. Each call
        // builds a fresh instance, so state held by the previous backend is not carried over.
        cABase = GetCAInstance(CAType);
        // Code 0 still gets a backend assigned to cABase on the line above, but its CAInit is
        // skipped. Example: CAInit(0) leaves cABase as a CaVendor0Backend and returns 1, and
        // EpCertInit later returns 1 for the same reason.
        if (CAType == 0)
        {
            return 1;
        }

        // For every other code, the result is whatever the chosen backend's CAInit returns for
        // that same code. That lets a backend shared by two codes, such as 15 and 25, receive the
        // exact code that was requested.
        return cABase.CAInit(CAType);
    }

    /// <summary>
    /// 初始化方法
    /// </summary>
    public static int CAInit(string ImpName)
    {
        // Loads a backend by assembly-qualified or namespace-qualified type name instead of by
        // code. GetType with throwOnError true throws when the name cannot be resolved, and
        // Activator.CreateInstance needs a public parameterless constructor. The `as` cast yields
        // null when the type is not a CABase. This overload does not update currentCAType, so
        // EpCertInit and CheckKey keep acting on the code from any earlier CAInit(int).
        cABase = Activator.CreateInstance(Type.GetType(ImpName, true)) as CABase;
        // The backend is initialised with -1 as its type code, the same value that currentCAType
        // starts with.
        return cABase.CAInit(-1);
    }

    /// <summary>
    /// Builds a new backend for a code on every call, with no caching. It neither reads nor writes
    /// cABase or currentCAType, so it is also usable for one-off instances such as those in the
    /// type-code EpDataVerify overloads. It returns null for -1 and for codes that neither the
    /// chain nor the enum fallback resolves.
    /// </summary>
    public static CABase GetCAInstance(int CAType)
    {
        // Starting at null means any path that assigns nothing, including an enum lookup that
        // fails, returns null to the caller.
        CABase instance = null;
        // Conditions are tested top to bottom and the first match wins. Literal codes come before
        // the comparison with CATYPE_URLPROTOCOL and before the enum fallback in the final else.
        if (CAType == -1)
        {
            // -1 matches the initial value of currentCAType and yields no backend.
            instance = null;
        }
        else if (CAType == 0)
        {
            // Code 0 gets a real instance even though CAInit and EpCertInit short-circuit for it.
            // Wrappers that do not check currentCAType, such as GetCertSN, still call into this
            // backend.
            instance = new CaVendor0.CaVendor0Backend();
        }
        else if (CAType == 1)
        {
            instance = new CaVendor1.CaVendor1Backend();
        }
        else if (CAType == 2)
        {
            instance = new CaVendor2.CaVendor2Backend();
        }
        else if (CAType == 3)
        {
            instance = new CaVendor3.CaVendor3Backend();
        }
        else if (CAType == 4)
        {
            instance = new CaVendor4.CaVendor4Backend();
        }
        else if (CAType == 5)
        {
            instance = new CaVendor5.CaVendor5Backend();
        }
        else if (CAType == 6)
        {
            instance = new CaVendor6.CaVendor6Backend();
        }
        else if (CAType == 7)
        {
            instance = new CaVendor7.CaVendor7Backend();
        }
        else if (CAType == 8)
        {
            instance = new CaVendor8.CaVendor8Backend();
        }
        else if (CAType == 9)
        {
            instance = new CaVendor9.CaVendor9Backend();
        }
        else if (CAType == 10)
        {
            instance = new CaVendor10.CaVendor10Backend();
        }
        else if (CAType == 11)
        {
            instance = new CaVendor11.CaVendor11Backend();
        }
        else if (CAType == 12)
        {
            instance = new CaVendor12.CaVendor12Backend();
        }
        else if (CAType == 13)
        {
            instance = new CaVendor13.CaVendor13Backend();
        }
        else if (CAType == 14)
        {
            instance = new CaVendor14.CaVendor14Backend();
        }
        else if (CAType == 15 || CAType == 25)
        {
            // Two codes share one backend class, so this method itself cannot tell them apart in
            // the result. CAInit then passes the original code to the backend, so CAInit(25) runs
            // CaVendor15Backend.CAInit(25).
            instance = new CaVendor15.CaVendor15Backend();
        }
        else if (CAType == 17 || CAType == 24)
        {
            // Codes 17 and 24 both produce CaVendor17Backend. The backend sees the difference only
            // through the code that CAInit passes to it.
            instance = new CaVendor17.CaVendor17Backend();
        }
        else if (CAType == 18)
        {
            instance = new CaVendor18.CaVendor18Backend();
        }
        else if (CAType == 19)
        {
            instance = new CaVendor19.CaVendor19Backend();
        }
        else if (CAType == 20)
        {
            instance = new CaVendor20.CaVendor20Backend();
        }
        else if (CAType == 22)
        {
            instance = new CaVendor22.CaVendor22Backend();
        }
        else if (CAType == 23)
        {
            instance = new CaVendor23.CaVendor23Backend();
        }
        else if (CAType == 26)
        {
            instance = new CaVendor26.CaVendor26Backend();
        }
        else if (CAType == 27 || CAType == 28)
        {
            // Codes 27 and 28 share CaVendor27Backend in the same way.
            instance = new CaVendor27.CaVendor27Backend();
        }
        else if (CAType == 29)
        {
            instance = new CaVendor29.CaVendor29Backend();
        }
        else if (CAType == 30)
        {
            instance = new CaVendor30.CaVendor30Backend();
        }
        else if (CAType == 32)
        {
            instance = new CaVendor32.CaVendor32Backend();
        }
        else if (CAType == 33)
        {
            instance = new CaVendor33.CaVendor33Backend();
        }
        else if (CAType == 35)
        {
            instance = new CaVendor35.CaVendor35Backend();
        }
        else if (CAType == 36)
        {
            instance = new CaVendor36.CaVendor36Backend();
        }
        else if (CAType == 37)
        {
            instance = new CaVendor37.CaVendor37Backend();
        }
        else if (CAType == 38)
        {
            instance = new CaVendor38.CaVendor38Backend();
        }
        else if (CAType == 39)
        {
            instance = new CaVendor39.CaVendor39Backend();
        }
        else if (CAType == 40)
        {
            instance = new CaVendor40.CaVendor40Backend();
        }
        else if (CAType == 41)
        {
            instance = new CaVendor41.CaVendor41Backend();
        }
        else if (CAType == 42)
        {
            instance = new CaVendor42.CaVendor42Backend();
        }
        else if (CAType == 43)
        {
            instance = new CaVendor43.CaVendor43Backend();
        }
        else if (CAType == 44)
        {
            instance = new CaVendor44.CaVendor44Backend();
        }
        else if (CAType == 45)
        {
            instance = new CaVendor45.CaVendor45Backend();
        }
        else if (CAType == 46)
        {
            instance = new CaVendor46.CaVendor46Backend();
        }
        else if (CAType == 47)
        {
            instance = new CaVendor47.CaVendor47Backend();
        }
        else if (CAType == 48)
        {
            instance = new CaVendor48.CaVendor48Backend();
        }
        else if (CAType == 49)
        {
            instance = new CaVendor49.CaVendor49Backend();
        }
        else if (CAType == 50)
        {
            instance = new CaVendor50.CaVendor50Backend();
        }
        else if (CAType == 51 || CAType == 52)
        {
            // Codes 51 and 52 share CaVendor51Backend in the same way.
            instance = new CaVendor51.CaVendor51Backend();
        }
        else if (CAType == 53)
        {
            instance = new CaVendor53.CaVendor53Backend();
        }
        else if (CAType == 54)
        {
            // HttpContext.Current is non-null only on a thread that is serving an ASP.NET request.
            // Inside a web request, code 54 gets CaVendor54Backend. Desktop hosts, services and
            // background threads of a web app get CaVendor54AltBackend instead.
            if (HttpContext.Current != null)
            {
                instance = new CaVendor54.CaVendor54Backend();
            }
            else
            {
                // The branch taken outside a request context. The two classes for one code may
                // behave differently, so the same code can act differently in the web and desktop
                // builds.
                instance = new CaVendor54Alt.CaVendor54AltBackend();
            }
        }
        else if (CAType == 55)
        {
            instance = new CaVendor55.CaVendor55Backend();
        }
        else if (CAType == 56)
        {
            instance = new CaVendor56.CaVendor56Backend();
        }
        else if (CAType == 57)
        {
            instance = new CaVendor57.CaVendor57Backend();
        }
        else if (CAType == 58)
        {
            instance = new CaVendor58.CaVendor58Backend();
        }
        else if (CAType == 59)
        {
            instance = new CaVendor59.CaVendor59Backend();
        }
        else if (CAType == 60)
        {
            instance = new CaVendor60.CaVendor60Backend();
        }
        else if (CAType == 61)
        {
            instance = new CaVendor61.CaVendor61Backend();
        }
        else if (CAType == 62)
        {
            instance = new CaVendor62.CaVendor62Backend();
        }
        else if (CAType == 63)
        {
            instance = new CaVendor63.CaVendor63Backend();
        }
        else if (CAType == 64)
        {
            instance = new CaVendor64.CaVendor64Backend();
        }
        else if (CAType == 65)
        {
            instance = new CaVendor65.CaVendor65Backend();
        }
        else if (CAType == 66)
        {
            // Some codes map to classes whose names do not follow the vendor pattern. Assigning
            // them to instance compiles only because each one derives from CABase.
            instance = new CaVendor66.CaCertProvider();
        }
        else if (CAType == 67)
        {
            instance = new CaVendor67.CaVendor67Backend();
        }
        else if (CAType == 68)
        {
            instance = new CaVendor68.CaVendor68Backend();
        }
        else if (CAType == 69)
        {
            instance = new CaVendor69.CaVendor69Backend();
        }
        else if (CAType == 70)
        {
            instance = new CaVendor70.CaVendor70Backend();
        }
        else if (CAType == 71)
        {
            instance = new CaVendor71.CaVendor71Backend();
        }
        else if (CAType == 72)
        {
            instance = new CaVendor72.CaVendor72Backend();
        }
        else if (CAType == 73)
        {
            instance = new CaVendor73.CaVendor73Backend();
        }
        else if (CAType == 74)
        {
            instance = new CaVendor74.CaVendor74Backend();
        }
        else if (CAType == 75)
        {
            instance = new CaVendor75.CaVendor75Backend();
        }
        else if (CAType == 76)
        {
            instance = new CaVendor76.CaVendor76Backend();
        }
        else if (CAType == 77)
        {
            instance = new CaVendor77.CaVendor77Backend();
        }
        else if (CAType == 78)
        {
            instance = new CaVendor78.CaVendor78Backend();
        }
        else if (CAType == 79)
        {
            instance = new CaVendor79.CaVendor79Backend();
        }
        else if (CAType == 80)
        {
            instance = new CaVendor80.CaVendor80Backend();
        }
        else if (CAType == 81)
        {
            instance = new CaVendor81.CaVendor81Backend();
        }
        else if (CAType == 82)
        {
            instance = new CaVendor82.CaVendor82Backend();
        }
        else if (CAType == 83)
        {
            instance = new CaVendor83.CaVendor83Backend();
        }
        else if (CAType == 84)
        {
            instance = new CaVendor84.CaVendor84Backend();
        }
        else if (CAType == 85)
        {
            instance = new CaVendor85.CaVendor85Backend();
        }
        else if (CAType == 86)
        {
            instance = new CaVendor86.CaVendor86Backend();
        }
        else if (CAType == 87)
        {
            instance = new CaVendor87.CaVendor87Backend();
        }
        else if (CAType == 88)
        {
            instance = new CaVendor88.CaVendor88Backend();
        }
        else if (CAType == 89)
        {
            instance = new CaVendor89.CaVendor89Backend();
        }
        else if (CAType == 90)
        {
            instance = new CaVendor90.CaVendor90Backend();
        }
        else if (CAType == 91)
        {
            instance = new CaVendor91.CaVendor91Backend();
        }
        else if (CAType == 92)
        {
            instance = new CaVendor92.CaVendor92Backend();
        }
        else if (CAType == 93)
        {
            instance = new CaVendor93.CaVendor93Backend();
        }
        else if (CAType == 94)
        {
            instance = new CaVendor94.CaVendor94Backend();
        }
        else if (CAType == 95)
        {
            instance = new CertificateSigning.CertCaProvider();
        }
        else if (CAType == 96)
        {
            instance = new CaVendor96.CaVendor96Backend();
        }
        else if (CAType == 97)
        {
            instance = new CaVendor97.CaVendor97Backend();
        }
        else if (CAType == 98)
        {
            instance = new CaVendor98.CaVendor98Backend();
        }
        else if (CAType == 99)
        {
            instance = new CaVendor99.CaVendor99Backend();
        }
        else if (CAType == 100)
        {
            instance = new CaVendor100.CaVendor100Backend();
        }
        else if (CAType == 101)
        {
            instance = new CaVendor101.CaVendor101Backend();
        }
        else if (CAType == 102)
        {
            instance = new CaVendor102.CaVendor102Backend();
        }
        else if (CAType == 103)
        {
            instance = new CaVendor103.CaVendor103Backend();
        }
        else if (CAType == 104)
        {
            // Code 104 splits on request context the same way code 54 does.
            if (HttpContext.Current != null)
            {
                instance = new CaVendor104.CaVendor104Backend();
            }
            else
            {
                instance = new CaVendor104Alt.CaVendor104AltBackend();
            }
        }
        else if (CAType == 105)
        {
            instance = new CaVendor105.CaVendor105Backend();
        }
        else if (CAType == 106)
        {
            instance = new CaVendor106.CaVendor106Backend();
        }
        else if (CAType == 107)
        {
            instance = new CaVendor107.CaVendor107Backend();
        }
        else if (CAType == 108)
        {
            instance = new CaVendor108.CaVendor108Backend();
        }
        else if (CAType == 109)
        {
            instance = new CaVendor109.CaVendor109Backend();
        }
        else if (CAType == 111)
        {
            instance = new CaVendor111.CaVendor111Backend();
        }
        else if (CAType == 112)
        {
            instance = new CaVendor112.CaVendor112Backend();
        }
        else if (CAType == 113)
        {
            instance = new CaVendor113.CaVendor113Backend();
        }
        else if (CAType == 114)
        {
            instance = new CaVendor114.CaVendor114Backend();
        }
        else if (CAType == 116)
        {
            instance = new CaVendor116.CaVendor116Backend();
        }
        else if (CAType == 117)
        {
            instance = new CaVendor117.CaVendor117Backend();
        }
        else if (CAType == 118)
        {
            instance = new CaVendor118.CaVendor118Backend();
        }
        else if (CAType == 120)
        {
            instance = new CaVendor120.CaVendor120Backend();
        }
        else if (CAType == 121)
        {
            instance = new CaVendor121.CaVendor121Backend();
        }
        else if (CAType == 122)
        {
            instance = new CaVendor122.CaVendor122Backend();
        }
        else if (CAType == 124)
        {
            instance = new CaVendor124.CaVendor124Backend();
        }
        else if (CAType == 125)
        {
            instance = new CaVendor125.CaVendor125Backend();
        }
        else if (CAType == 126)
        {
            instance = new CaVendor126.CaVendor126Backend();
        }
        else if (CAType == 127)
        {
            instance = new CaVendor127.CaVendor127Backend();
        }
        else if (CAType == 128)
        {
            instance = new CaVendor128.CaVendor128Backend();
        }
        else if (CAType == 129)
        {
            instance = new CaVendor129.CaVendor129Backend();
        }
        else if (CAType == 132)
        {
            instance = new CaVendor132.CaVendor132Backend();
        }
        else if (CAType == 133)
        {
            instance = new CaVendor133.CaVendor133Backend();
        }
        else if (CAType == 134)
        {
            instance = new CaVendor134.CaVendor134Backend();
        }
        else if (CAType == 135)
        {
            instance = new CaVendor135.CaVendor135Backend();
        }
        else if (CAType == 136)
        {
            instance = new CaVendor136.CaVendor136Backend();
        }
        else if (CAType == 137)
        {
            instance = new CaVendor137.CaVendor137Backend();
        }
        else if (CAType == 138)
        {
            // Code 138 also splits on request context, but its fallback is a CertBridge class
            // rather than a matching Alt class.
            if (HttpContext.Current != null)
            {
                instance = new CaVendor138.CaVendor138Backend();
            }
            else
            {
                // Used for code 138 whenever no ASP.NET request is active, including background
                // threads in a web host.
                instance = new CertBridge.UsbKeyCertProvider();
            }
        }
        else if (CAType == 139)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor139.CaVendor139Backend();
            }
            else
            {
                instance = new CaVendor139Alt.CaVendor139AltBackend();
            }
        }
        else if (CAType == 140)
        {
            instance = new CaVendor140.CaVendor140Backend();
        }
        else if (CAType == 141)
        {
            instance = new CaVendor141.CaVendor141Backend();
        }
        else if (CAType == 142)
        {
            instance = new CaVendor142.CaVendor142Backend();
        }
        else if (CAType == 143)
        {
            instance = new CaVendor143.CaVendor143Backend();
        }
        else if (CAType == 144)
        {
            instance = new CaVendor144.CaVendor144Backend();
        }
        else if (CAType == 145)
        {
            instance = new CaVendor145.CaVendor145Backend();
        }
        else if (CAType == 146)
        {
            instance = new CaVendor146.CaVendor146Backend();
        }
        else if (CAType == 147)
        {
            instance = new CaVendor147.CaVendor147Backend();
        }
        else if (CAType == 149)
        {
            instance = new CaVendor149.CaVendor149Backend();
        }
        else if (CAType == 150)
        {
            instance = new CaVendor150.CaVendor150Backend();
        }
        else if (CAType == 151)
        {
            instance = new CaVendor151.CaVendor151Backend();
        }
        else if (CAType == 152)
        {
            instance = new CaVendor152.CaVendor152Backend();
        }
        else if (CAType == 153)
        {
            instance = new CaVendor153.CaVendor153Backend();
        }
        else if (CAType == 154)
        {
            instance = new CaVendor154.CaVendor154Backend();
        }
        else if (CAType == 155)
        {
            instance = new CaVendor155.CaVendor155Backend();
        }
        else if (CAType == 156)
        {
            instance = new CaVendor156.CaVendor156Backend();
        }
        else if (CAType == 157)
        {
            instance = new CaVendor157.CaVendor157Backend();
        }
        else if (CAType == 158)
        {
            instance = new CaVendor158.CaVendor158Backend();
        }
        else if (CAType == 159)
        {
            instance = new CaVendor159.CaVendor159Backend();
        }
        else if (CAType == 160)
        {
            instance = new CaVendor160.CaVendor160Backend();
        }
        else if (CAType == 161)
        {
            instance = new CaVendor161.CaVendor161Backend();
        }
        else if (CAType == 162)
        {
            instance = new CaVendor162.CaVendor162Backend();
        }
        else if (CAType == 163)
        {
            instance = new CaVendor163.CaVendor163Backend();
        }
        else if (CAType == 165)
        {
            instance = new CaVendor165.CaVendor165Backend();
        }
        else if (CAType == 166)
        {
            instance = new CaVendor166.CaVendor166Backend();
        }
        else if (CAType == 167)
        {
            instance = new CaVendor167.CaVendor167Backend();
        }
        else if (CAType == 168)
        {
            instance = new CaVendor168.CaVendor168Backend();
        }
        else if (CAType == 169)
        {
            instance = new CaVendor169.CaVendor169Backend();
        }
        else if (CAType == 170)
        {
            instance = new CaVendor170.CaVendor170Backend();
        }
        else if (CAType == 171)
        {
            instance = new CaVendor171.CaVendor171Backend();
        }
        else if (CAType == 172)
        {
            instance = new CaVendor172.CaVendor172Backend();
        }
        else if (CAType == 173)
        {
            instance = new CaVendor173.CaVendor173Backend();
        }
        else if (CAType == 174)
        {
            instance = new CaVendor174.CaVendor174Backend();
        }
        else if (CAType == 175)
        {
            instance = new CaVendor175.CaVendor175Backend();
        }
        else if (CAType == 176)
        {
            instance = new CaVendor176.CaVendor176Backend();
        }
        else if (CAType == 177)
        {
            instance = new CaVendor177.CaVendor177Backend();
        }
        else if (CAType == 178)
        {
            instance = new CaVendor178.CaVendor178Backend();
        }
        else if (CAType == 179)
        {
            instance = new CaVendor179.CaVendor179Backend();
        }
        else if (CAType == 180)
        {
            instance = new CaVendor180.CaVendor180Backend();
        }
        else if (CAType == 181)
        {
            instance = new CaVendor181.CaVendor181Backend();
        }
        else if (CAType == 182)
        {
            instance = new CaVendor182.CaVendor182Backend();
        }
        else if (CAType == 183)
        {
            instance = new CaVendor183.CaVendor183Backend();
        }
        else if (CAType == 184)
        {
            instance = new CaVendor184.CaVendor184Backend();
        }
        else if (CAType == 185)
        {
            instance = new CaVendor185.CaVendor185Backend();
        }
        else if (CAType == 186)
        {
            instance = new CaVendor186.CaVendor186Backend();
        }
        else if (CAType == 187)
        {
            instance = new CaVendor187.CaVendor187Backend();
        }
        else if (CAType == 188)
        {
            instance = new CaVendor188.CaVendor188Backend();
        }
        else if (CAType == 189)
        {
            instance = new CaVendor189.CaVendor189Backend();
        }
        else if (CAType == 190)
        {
            instance = new CaVendor190.CaVendor190Backend();
        }
        else if (CAType == 191)
        {
            instance = new CaVendor191.CaVendor191Backend();
        }
        else if (CAType == 192)
        {
            instance = new CaVendor192.CaVendor192Backend();
        }
        else if (CAType == 193)
        {
            instance = new CaVendor193.CaVendor193Backend();
        }
        else if (CAType == 194)
        {
            instance = new CaVendor194.CaVendor194Backend();
        }
        else if (CAType == 195)
        {
            instance = new CertificateClient.CaProviderBase();
        }
        else if (CAType == 196)
        {
            instance = new CaVendor196.CaVendor196Backend();
        }
        else if (CAType == 197)
        {
            instance = new CaVendor197.CaVendor197Backend();
        }
        else if (CAType == 198)
        {
            instance = new CaVendor198.CaVendor198Backend();
        }
        else if (CAType == 199)
        {
            instance = new CaVendor199.CaVendor199Backend();
        }
        else if (CAType == 200)
        {
            instance = new CaVendor200.CaVendor200Backend();
        }
        else if (CAType == 201)
        {
            instance = new CaVendor201.CaVendor201Backend();
        }
        else if (CAType == 202)
        {
            instance = new CaVendor202.CaVendor202Backend();
        }
        else if (CAType == 203)
        {
            instance = new CertificateVerification.CertificateVerifier();
        }
        else if (CAType == 204)
        {
            instance = new CaVendor204.CaVendor204Backend();
        }
        else if (CAType == 205)
        {
            instance = new CaVendor205.CaVendor205Backend();
        }
        else if (CAType == 206)
        {
            instance = new CaVendor206.CaVendor206Backend();
        }
        else if (CAType == 207)
        {
            instance = new SealCertificate.CertificateSealProvider();
        }
        else if (CAType == 208)
        {
            instance = new Alvorio.CaClient.WelveLioClient();
        }
        else if (CAType == 209)
        {
            instance = new CaVendor209.CaVendor209Backend();
        }
        else if (CAType == 210)
        {
            instance = new CaVendor210.CaVendor210Backend();
        }
        else if (CAType == 211)
        {
            instance = new CaVendor211.CaVendor211Backend();
        }
        else if (CAType == 212)
        {
            instance = new CaVendor212.CaVendor212Backend();
        }
        else if (CAType == 213)
        {
            instance = new CaVendor213.CaVendor213Backend();
        }
        else if (CAType == 214)
        {
            instance = new CaVendor214.CaVendor214Backend();
        }
        else if (CAType == 215)
        {
            instance = new CaVendor215.CaVendor215Backend();
        }
        else if (CAType == 216)
        {
            instance = new CaVendor216.CaVendor216Backend();
        }
        else if (CAType == 217)
        {
            instance = new CaVendor217.CaVendor217Backend();
        }
        else if (CAType == 218)
        {
            instance = new CaVendor218.CaVendor218Backend();
        }
        else if (CAType == 219)
        {
            instance = new CaVendor219.CaVendor219Backend();
        }
        else if (CAType == 221)
        {
            instance = new CaVendor221.CaVendor221Backend();
        }
        else if (CAType == 222)
        {
            instance = new CaVendor222.CaVendor222Backend();
        }
        else if (CAType == 223)
        {
            instance = new CaVendor223.CaVendor223Backend();
        }
        else if (CAType == 224)
        {
            instance = new CaVendor224.CaVendor224Backend();
        }
        else if (CAType == 225)
        {
            instance = new CaVendor225.CaVendor225Backend();
        }
        else if (CAType == 226)
        {
            instance = new CaVendor226.CaVendor226Backend();
        }
        else if (CAType == 227)
        {
            instance = new CaVendor227.CaVendor227Backend();
        }
        else if (CAType == 228)
        {
            instance = new CaVendor228.CaVendor228Backend();
        }
        else if (CAType == 229)
        {
            instance = new CaVendor229.CaVendor229Backend();
        }
        else if (CAType == 230)
        {
            instance = new CaVendor230.CaVendor230Backend();
        }
        else if (CAType == 231)
        {
            instance = new CaVendor231.CaVendor231Backend();
        }
        else if (CAType == 232)
        {
            instance = new CaVendor232.CaVendor232Backend();
        }
        else if (CAType == 233)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor233.CaVendor233Backend();
            }
            else
            {
                instance = new CaVendor233Alt.CaVendor233AltBackend();
            }
        }
        else if (CAType == 234)
        {
            instance = new CaVendor234.CaVendor234Backend();
        }
        else if (CAType == 235)
        {
            instance = new CaVendor235.CaVendor235Backend();
        }
        else if (CAType == 236)
        {
            instance = new CaVendor236.CaVendor236Backend();
        }
        else if (CAType == 237)
        {
            instance = new CaVendor237.CaVendor237Backend();
        }
        else if (CAType == 238)
        {
            instance = new CaVendor238.CaVendor238Backend();
        }
        else if (CAType == 239)
        {
            instance = new CaVendor239.CaVendor239Backend();
        }
        else if (CAType == 240)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor240.CaVendor240Backend();
            }
            else
            {
                instance = new CaVendor240Alt.CaVendor240AltBackend();
            }
        }
        else if (CAType == 241)
        {
            instance = new CaVendor241.CaVendor241Backend();
        }
        else if (CAType == 242)
        {
            instance = new CaVendor242.CaVendor242Backend();
        }
        else if (CAType == 243)
        {
            instance = new CaVendor243.CaVendor243Backend();
        }
        else if (CAType == 245)
        {
            instance = new CaVendor245.CaVendor245Backend();
        }
        else if (CAType == 246)
        {
            instance = new CaVendor246.CaVendor246Backend();
        }
        else if (CAType == 247)
        {
            instance = new CaVendor247.CaVendor247Backend();
        }
        else if (CAType == 248)
        {
            instance = new CaVendor248.CaVendor248Backend();
        }
        else if (CAType == 249)
        {
            instance = new CaVendor249.CaVendor249Backend();
        }
        else if (CAType == 250)
        {
            instance = new CaVendor250.CaVendor250Backend();
        }
        else if (CAType == 251)
        {
            instance = new CaVendor251.CaVendor251Backend();
        }
        else if (CAType == 252)
        {
            instance = new CaVendor252.CaVendor252Backend();
        }
        else if (CAType == 253)
        {
            instance = new CaVendor253.CaVendor253Backend();
        }
        else if (CAType == 254 || CAType == 296)
        {
            // Codes 254 and 296 share CaVendor254Backend even though they are far apart in the
            // numbering. Searching for 296 alone would miss this branch.
            instance = new CaVendor254.CaVendor254Backend();
        }
        else if (CAType == 255)
        {
            instance = new CaVendor255.CaVendor255Backend();
        }
        else if (CAType == 256)
        {
            instance = new CaVendor256.CaVendor256Backend();
        }
        else if (CAType == 257)
        {
            instance = new CaVendor257.CaVendor257Backend();
        }
        else if (CAType == 258)
        {
            instance = new CaVendor258.CaVendor258Backend();
        }
        else if (CAType == 259)
        {
            instance = new CaVendor259.CaVendor259Backend();
        }
        else if (CAType == 260)
        {
            instance = new CaVendor260.CaVendor260Backend();
        }
        else if (CAType == 261)
        {
            instance = new CaVendor261.CaVendor261Backend();
        }
        else if (CAType == 262)
        {
            instance = new CaVendor262.CaVendor262Backend();
        }
        else if (CAType == 263)
        {
            instance = new CaVendor263.CaVendor263Backend();
        }
        else if (CAType == 264)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor264.CaVendor264Backend();
            }
            else
            {
                instance = new CaVendor264Alt.CaVendor264AltBackend();
            }
        }
        else if (CAType == 265)
        {
            instance = new CaVendor265.CaVendor265Backend();
        }
        else if (CAType == 266)
        {
            instance = new CaVendor266.CaVendor266Backend();
        }
        else if (CAType == 267)
        {
            instance = new CaVendor267.CaVendor267Backend();
        }
        else if (CAType == 268)
        {
            instance = new CaVendor268.CaVendor268Backend();
        }
        else if (CAType == 269)
        {
            instance = new CaVendor269.CaVendor269Backend();
        }
        else if (CAType == 270)
        {
            instance = new CaVendor270.CaVendor270Backend();
        }
        else if (CAType == 271)
        {
            instance = new CaVendor271.CaVendor271Backend();
        }
        else if (CAType == 272)
        {
            instance = new CaVendor272.CaVendor272Backend();
        }
        else if (CAType == 273)
        {
            instance = new CaVendor273.CaVendor273Backend();
        }
        else if (CAType == 274)
        {
            instance = new CaVendor274.CaVendor274Backend();
        }
        else if (CAType == 275)
        {
            instance = new CaVendor275.CaVendor275Backend();
        }
        else if (CAType == 276)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor276.CaVendor276Backend();
            }
            else
            {
                instance = new CaVendor276Alt.CaVendor276AltBackend();
            }
        }
        else if (CAType == 277)
        {
            instance = new CaVendor277.CaVendor277Backend();
        }
        else if (CAType == 278)
        {
            instance = new CaVendor278.CaVendor278Backend();
        }
        else if (CAType == 279)
        {
            instance = new CaVendor279.CaVendor279Backend();
        }
        else if (CAType == 280)
        {
            instance = new CaVendor280.CaVendor280Backend();
        }
        else if (CAType == 281)
        {
            instance = new CaVendor281.CaVendor281Backend();
        }
        else if (CAType == 282)
        {
            instance = new CaVendor282.CaVendor282Backend();
        }
        else if (CAType == 283)
        {
        }
        else if (CAType == 284)
        {
            instance = new CaVendor284.CaVendor284Backend();
        }
        else if (CAType == 285)
        {
            instance = new CaVendor285.CaVendor285Backend();
        }
        else if (CAType == 286)
        {
            instance = new CaVendor286.CaVendor286Backend();
        }
        else if (CAType == 287)
        {
            instance = new App.Scripting.ClientScriptProvider();
        }
        else if (CAType == 288)
        {
            instance = new CaVendor288.CaVendor288Backend();
        }
        else if (CAType == 289)
        {
            instance = new CaVendor289.CaVendor289Backend();
        }
        else if (CAType == 290)
        {
            instance = new CaVendor290.CaVendor290Backend();
        }
        else if (CAType == 291)
        {
            instance = new CaVendor291.CaVendor291Backend();
        }
        else if (CAType == 292)
        {
            instance = new CaVendor292.CaVendor292Backend();
        }
        else if (CAType == 293)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor293.CaVendor293Backend();
            }
            else
            {
                instance = new CaVendor293Alt.CaVendor293AltBackend();
            }
        }
        else if (CAType == 294 || CAType == 295)
        {
        }
        else if (CAType == 297)
        {
            instance = new CaVendor297.CaVendor297Backend();
        }
        else if (CAType == 298)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor298.CaVendor298Backend();
            }
            else
            {
                instance = new CaVendor298Alt.CaVendor298AltBackend();
            }
        }
        else if (CAType == 299)
        {
            instance = new CaVendor299.CaVendor299Backend();
        }
        else if (CAType == 300)
        {
            instance = new CaVendor300.CaVendor300Backend();
        }
        else if (CAType == 301)
        {
            instance = new CaVendor301.CaVendor301Backend();
        }
        else if (CAType == 302)
        {
            instance = new CaVendor302.CaVendor302Backend();
        }
        else if (CAType == 303 || CAType == 304)
        {
        }
        else if (CAType == 305)
        {
            instance = new CaVendor305.CaVendor305Backend();
        }
        else if (CAType == 306)
        {
            instance = new CaVendor306.CaVendor306Backend();
        }
        else if (CAType == 307)
        {
        }
        else if (CAType == 308)
        {
            instance = new CaVendor308.CaVendor308Backend();
        }
        else if (CAType == 309)
        {
        }
        else if (CAType == 310)
        {
            instance = new CaVendor310.CaVendor310Backend();
        }
        else if (CAType == 311)
        {
            instance = new CaVendor311.CaVendor311Backend();
        }
        else if (CAType == 312)
        {
            instance = new CaVendor312.CaVendor312Backend();
        }
        else if (CAType == 313)
        {
            instance = new App.Certificates.CertificateUnitProvider();
        }
        else if (CAType == 314)
        {
            instance = new CaVendor314.CaVendor314Backend();
        }
        else if (CAType == 315 || CAType == 316)
        {
        }
        else if (CAType == 317)
        {
            instance = new CaVendor317.CaVendor317Backend();
        }
        else if (CAType == 318)
        {
            instance = new CaClient.CaDeviceProvider();
        }
        else if (CAType == 319)
        {
            instance = new CaVendor319.CaVendor319Backend();
        }
        else if (CAType == 320)
        {
            instance = new CaVendor320.CaVendor320Backend();
        }
        else if (CAType == 321)
        {
            instance = new CaVendor321.CaProvider();
        }
        else if (CAType == 322)
        {
            instance = new CaVendor322.CaVendor322Backend();
        }
        else if (CAType == 323)
        {
            instance = new CaVendor323.CaVendor323Backend();
        }
        else if (CAType == 324)
        {
            instance = new CaVendor324.CaVendor324Backend();
        }
        else if (CAType == 325)
        {
            instance = new CaVendor325.CaVendor325Backend();
        }
        else if (CAType == 326)
        {
            instance = new CaVendor326.CaVendor326Backend();
        }
        else if (CAType == 327)
        {
            instance = new CaVendor327.CaVendor327Backend();
        }
        else if (CAType == 328)
        {
            instance = new CaVendor328.CaVendor328Backend();
        }
        else if (CAType == 329)
        {
            instance = new CaVendor329.CaVendor329Backend();
        }
        else if (CAType == 330)
        {
            if (HttpContext.Current != null)
            {
                instance = new CaVendor330.CaVendor330Backend();
            }
            else
            {
                instance = new CaVendor330Alt.CaVendor330AltBackend();
            }
        }
        else if (CAType == 331)
        {
            instance = new CaVendor331.CaVendor331Backend();
        }
        else if (CAType == 332)
        {
            instance = new CaVendor332.CaVendor332Backend();
        }
        else if (CAType == 333)
        {
            instance = new CaVendor333.CaVendor333Backend();
        }
        else if (CAType == 334)
        {
            instance = new CaVendor334.CaVendor334Backend();
        }
        else if (CAType == 335)
        {
            instance = new CertificateAdapters.ComCertAdapter();
        }
        else if (CAType == 336)
        {
            instance = new CaVendor336.CaVendor336Backend();
        }
        else if (CAType == 338)
        {
            instance = new CaVendor338.CaVendor338Backend();
        }
        else if (CAType == 339)
        {
            instance = new CaVendor339.CaVendor339Backend();
        }
        else if (CAType == 340)
        {
            instance = new CertificateProvider.ComCaProvider();
        }
        else if (CAType == 342)
        {
        }
        else if (CAType == 343)
        {
            instance = new CaVendor343.CaVendor343Backend();
        }
        else if (CAType == 344)
        {
            instance = new CertificateBridge.CaCertificateBridge();
        }
        else if (CAType == 345)
        {
            instance = new CaVendor345.CaVendor345Backend();
        }
        else if (CAType == 346)
        {
            instance = new CaVendor346.CaVendor346Backend();
        }
        else if (CAType == 347)
        {
            instance = new CaVendor347.CaVendor347Backend();
        }
        else if (CAType == 348 || CAType == 349)
        {
        }
        else if (CAType == 350)
        {
            instance = new CaVendor350.CaVendor350Backend();
        }
        else if (CAType == 351)
        {
            instance = new CaVendor351.CaVendor351Backend();
        }
        else if (CAType == 352)
        {
            instance = new CaVendor352.CaVendor352Backend();
        }
        else if (CAType == 353)
        {
            instance = new CaVendor353.CaVendor353Backend();
        }
        else if (CAType == 355)
        {
            instance = new CaVendor355.CaVendor355Backend();
        }
        else if (CAType == 356)
        {
            instance = new CaSigningBridge.SncaCaProvider();
        }
        else if (CAType == 357)
        {
            instance = new CaVendor357.CaVendor357Backend();
        }
        else if (CAType == 358)
        {
            instance = new SofSmartCard.SofCertProvider();
        }
        else if (CAType == 359)
        {
            instance = new CaVendor359.CaVendor359Backend();
        }
        else if (CAType == 360 || CAType == 361)
        {
        }
        else if (CAType == 362)
        {
            instance = new CaVendor362.CaVendor362Backend();
        }
        else if (CAType == 363)
        {
            instance = new CaVendor363.CaVendor363Backend();
        }
        else if (CAType == 364)
        {
            instance = new ClientScripts.CaVendor364Backend();
        }
        else if (CAType == 365)
        {
            instance = new CaVendor365.CaVendor365Backend();
        }
        else if (CAType == 366)
        {
        }
        else if (CAType == 367)
        {
            instance = new CaVendor367.CaVendor367Backend();
        }
        else if (CAType == 368)
        {
            instance = new CaVendor368.CaVendor368Backend();
        }
        else if (CAType == 369)
        {
            instance = new CaProvider.SealCaProvider();
        }
        else if (CAType == 370)
        {
            instance = new CaVendor370.CaVendor370Backend();
        }
        else if (CAType == 372)
        {
            instance = new CaVendor372.CaVendor372Backend();
        }
        else if (CAType == 373)
        {
        }
        else if (CAType == 374)
        {
            instance = new CaVendor374.CaVendor374Backend();
        }
        else if (CAType == 375)
        {
        }
        else if (CAType == 376)
        {
            instance = new CaVendor376.CaVendor376Backend();
        }
        else if (CAType == 377)
        {
        }
        else if (CAType == 378)
        {
            instance = new CaVendor378.CaVendor378Backend();
        }
        else if (CAType == 379)
        {
        }
        else if (CAType == 380)
        {
            instance = new CaVendor380.CaVendor380Backend();
        }
        else if (CAType == 381)
        {
            instance = new CertificateAuth.CaSignatureProvider();
        }
        else if (CAType == 382)
        {
            instance = new CaVendor382.CaVendor382Backend();
        }
        else if (CAType == CATYPE_URLPROTOCOL)
        {
            // Reached only by a code that no literal branch above matched, 999 by default. The
            // extInfo overload calls GetCAInstance with this field to swap backends for non-IE
            // browsers.
            instance = new CaVendor999.CaVendor999Backend();
        }
        else if (CAType == 1000)
        {
            instance = new CaVendor1000.CaVendor1000Backend();
        }
        else if (CAType == 1001)
        {
            instance = new CaVendor1001.CaVendor1001Backend();
        }
        else if (CAType == 1002)
        {
            //国密SDK
            instance = new CaVendor1002.CaVendor1002Backend();
        }
        else
        {
            // Fallback for codes with no branch: the code is turned into the name of a member of
            // E_OPENWEB_Controls_Kind. Enum.GetName returns null when no member has that value,
            // and instance then stays null. Example: if a member named Abc had value 500,
            // GetCAInstance(500) would go on to look for types built from the name Abc.
            string ProName = Enum.GetName(typeof(ThisDLLConstants.E_OPENWEB_Controls_Kind), CAType);
            // A null name means the code is unknown to the enum too, so the method returns null.
            if (ProName != null)
            {
                // Only types compiled into this assembly are searched. The single-argument
                // Assembly.GetType returns null rather than throwing when no type matches.
                Assembly asm = Assembly.GetExecutingAssembly();
                Type type = null;
                if (HttpContext.Current != null)
                {
                    // Inside a web request the first candidate is namespace.class with both parts
                    // equal to the enum name. For the name Abc, that is "Abc.Abc".
                    type = asm.GetType(string.Format("{0}.{1}", ProName, ProName));
                }
                // Also runs when the web-only lookup found nothing, so the prefixed form is always
                // the last attempt.
                if (type == null)
                {
                    // Tries the prefixed form: for Abc, "XAbc.CAbc". Outside a request context
                    // this is the only name tried.
                    type = asm.GetType(string.Format("X{0}.C{1}", ProName, ProName));
                }
                if (type != null)
                {
                    // Needs a public parameterless constructor. The direct cast throws
                    // InvalidCastException if the found type is not a CABase, unlike the `as` cast
                    // in CAInit(string), which yields null.
                    instance = (CABase)Activator.CreateInstance(type);
                }
            }
        }
        // Returned without being stored anywhere. Only CAInit puts an instance into cABase.
        return instance;
    }

    /// <summary>
    /// @混改
    /// </summary>
    public void setExtInfo(Dictionary<string,string> extInfo)
    {
        // Keeps the caller's dictionary reference, so changes the caller makes to it afterwards
        // are seen through getExtInfo.
        this.extInfo = extInfo;
    }

    /// <summary>
    /// @混改 在构建完CABase后，调用此方法
    /// </summary>
    public Dictionary<string,string> getExtInfo()
    {
        // Returns the same reference stored by setExtInfo, or null if setExtInfo was never called
        // on this instance.
        return this.extInfo;
    }

    // @混改
    public static CABase GetCAInstance(int CAType,Dictionary<string,string> extInfo)
    {
        // Base lookup, giving the same result as calling GetCAInstance(CAType) directly. The
        // browser check below then decides whether to keep it. The ToLower comparison means "IE"
        // and "ie" both count as IE, while any other BrowserInfo value, such as "Chrome", counts
        // as non-IE.
        CABase cabase = GetCAInstance(CAType);
        // 如果构建者声明给出的是浏览器信息
        if(extInfo!=null&&extInfo.ContainsKey("BrowserInfo")&&extInfo["BrowserInfo"].ToString().ToLower()!="ie")
        {
            // Outside IE, a backend that supports URL protocol calls is replaced by the URL-protocol
            // backend (code 999).
            if (cabase.URLProtocolSupport)
            {
                // Discards the requested backend and builds a fresh URL-protocol instance, code
                // 999 by default. Example: GetCAInstance(54, {"BrowserInfo":"chrome"}) with
                // URLProtocolSupport true returns a CaVendor999Backend, not a CaVendor54 backend.
                cabase = GetCAInstance(CATYPE_URLPROTOCOL);
                // The requested code is stored on the replacement, so the URL-protocol instance
                // carries 54 in IWebCA in the example above.
                cabase.IWebCA = CAType;
            }
            // 不支持URL协议调用 
            else
            {
                // When URL protocol calls are not supported, the requested backend is kept and its
                // IE flag is cleared, so it writes its non-IE script.
                cabase.IsIEBrowser = false;   
            }
        }
        // The caller's options reach the backend that is handed out.
        if (cabase != null)
        {
            // Runs for both the swapped and the kept backend, so whichever instance is returned
            // carries the caller's map. A null extInfo is also assigned, which clears ExtInfo on
            // the new instance.
            cabase.ExtInfo = extInfo;
        }
        // The result is not placed in cABase. The static wrappers keep using whatever CAInit
        // stored until the caller assigns cABase itself.
        return cabase;
    }

    /// <summary>
    /// 签名证书登录框页面关闭方法 
    /// MSPKI与HBCA都适用
    /// </summary>
    public static void EpCAClose()
    {
        // Closes the shared backend but leaves the reference in cABase. Later wrapper calls still
        // reach the same closed instance until CAInit replaces it.
        cABase.CAClose();
    }

    /// <summary>
    /// 客户端初始化证书所属数据配置
    /// MSPKI与HBCA都适用
    /// </summary>
    /// <param name="CertType">以证书结构形式</param>
    /// <param name="szSignCert">签名证书内容</param>
    /// <param name="szEncCert">加密证书内容</param>
    /// <returns>内容为空或者长度不对可能是用了内部发行的证书</returns>
    public static int EpCertInit(int CertType, string szSignCert, string szEncCert)
    {
        // Mirrors CAInit: for code 0 the backend's CertInit is skipped and 1 is returned. The test
        // reads currentCAType, so after CAInit(string) it reflects the last integer code, not the
        // loaded type.
        if (currentCAType == 0)
        {
            return 1;
        }

        // For all other codes, the certificate strings go to the backend unchanged, and its result
        // code is returned.
        return cABase.CertInit(CertType, szSignCert, szEncCert);
    }

    /// <summary>
    /// 获取证书有效日期
    /// 不分CA
    /// </summary>
    /// <returns>证书有效日期</returns>
    public static string GetCertValidDate()
    {
        // The date format is whatever the active backend produces. No conversion happens here.
        return cABase.GetCertValidDate();
    }

    /// <summary>
    /// 获取证书持有者DN
    /// 不分CA
    /// </summary>
    /// <param name="WhichDN">证书持有者DN类型S</param>
    /// <returns>证书持有者DN</returns>
    public static string GetCertDN(string WhichDN)
    {
        // WhichDN is passed through as is, so which DN parts are recognised depends on the backend
        // chosen by CAInit.
        return cABase.GetCertDN(WhichDN);
    }

    /// <summary>
    /// 获取证书属性DN
    /// 不分CA
    /// </summary>
    /// <returns>证书属性DN</returns>
    public static string GetCertUnitName()
    {
        return cABase.GetCertUnitName();
    }

    /// <summary>
    /// 获取产品安装序列号
    /// </summary> 
    /// <returns>输出参数，数字证书产品的Part Number</returns>
    public static string GetCertSN()
    {
        return cABase.GetCertSN();
    }

    /// <summary>
    /// 获取数字证书的 SKID
    /// </summary> 
    /// <returns>返回结果为字符串格式(Base64格式)</returns>
    public static string EpGetCertSKID()
    {
        return cABase.GetCertSKID();

    }

    /// <summary>
    /// 获取数字证书的硬件设备号,以Base64格式返回
    /// </summary>
    public static string GetDeviceNumber(string licence = "")
    {
        // Null and "" are treated alike, so calling GetDeviceNumber() with the default argument
        // takes the path without a licence.
        if (string.IsNullOrEmpty(licence))
        {
            // Path for a missing licence.
            return cABase.GetDeviceNum();
        }
        else
        {
            // Path for any non-empty licence string, which is forwarded unchanged.
            return cABase.GetDeviceNumWithLic(licence);
        }
    }

    /// <summary>
    /// 获取证书公钥模
    /// </summary>
    /// <returns>输出参数，字符串格式，Base64编码</returns>
    public static string GetCertConext()
    {
        // The returned text comes straight from the backend. Its encoding is not checked here.
        return cABase.GetCertConext();
    }

    /// <summary>
    /// 获取证书加密公钥模
    /// </summary>
    /// <returns>输出参数，字符串格式，Base64编码</returns>
    public static string GetCertEncrypt()
    {
        return cABase.GetCertEncrypt();
    }

    /// <summary>
    /// 数字签名
    /// </summary>
    /// <param name="strData">输入参数，字符串格式，Base64编码，进行数字签名的数据</param>
    /// <param name="nDigest">输入参数，数据摘要算法，MD2 - SGD_MD2, MD5 - SGD_MD5, SHA-1 - SGD_SHA1, SHA-256 - SGD_SHA256</param>
    /// <returns>签名值</returns>
    public static string EpSignData(string strData, short nDigest)
    {
        // The digest code is a short handed to the backend unchanged. SignFile below takes an enum
        // for the same role instead.
        string rValue = cABase.SignData(strData, nDigest);
        return rValue;
    }

    /// <summary>
    /// 验证数字签名
    /// </summary>
    /// <param name="strOrgData">签名原文，Base64编码格式</param>
    /// <param name="strCer">签名人证书，Base64编码格式</param>
    /// <param name="StrDs">签名值，Base64编码格式</param>
    /// <param name="nDigest">数据摘要算法，MD2 SGD_MD2, MD5 SGD_MD5, SHA-1 SGD_SHA1, SHA-256 SGD_SHA256</param>
    /// <param name="strAddress">部署C_API_OCSP的计算机的DNS名或IP地址</param> 
    /// <param name="intPort">侦听端口号</param>
    /// <param name="intSerVerify">判断使用C_API_OCSP进行OCSP在线验证还是使用CRL进行验证  0  不使用在线验证;1  使用在线验证</param>
    /// <returns>过汉信CA的插件和SDK组件接口，MSPKI不适用</returns>
    public static string EpDataVerify(string strOrgData, string strCer, string StrDs, short nDigest,string strAddress, short intPort, short intSerVerify)
    {
        // All seven arguments, including the OCSP address, port and flag, go to the shared
        // backend. Whether online checking happens is up to that backend.
        string rValue = cABase.DataVerify(strOrgData, strCer, StrDs, nDigest, strAddress, intPort, intSerVerify);
        return rValue;
    }

    /// <summary>
    /// MSPKI、HBCA都适用
    /// </summary>
    public static string EpDataVerify(int CAType, string OrgData, string Cer, string Ds)
    {
        // A new instance for CAType verifies; the shared backend is left as it is.
        CABase verifier = GetCAInstance(CAType);
        // An unmapped CAType gives null and this call throws.
        return verifier.DataVerifyOnServer(OrgData, Cer, Ds);
    }

    /// <summary>
    /// MSPKI、HBCA都适用
    /// </summary>
    public static string EpDataVerifyOnServerJsonModel(int CAType, string OrgData, string Cer, string Ds)
    {
        // A new instance for CAType, as in the EpDataVerify overload that takes a type code.
        CABase verifier = GetCAInstance(CAType);
        // The instance is local and dropped after the call. Certificate state set on cABase
        // through CAInit or EpCertInit does not reach it; only the three strings are passed.
        return verifier.DataVerifyOnServerJsonModel(OrgData, Cer, Ds);
    }

    /// <summary>
    /// 文件数字签名
    /// </summary>
    /// <param name="strFileName">输入参数，字符串格式，被签名的文件名</param>
    /// <param name="nDigest">输入参数，数据摘要算法，MD2 SGD_MD2, MD5 SGD_MD5, SHA-1 SGD_SHA1, SHA-256 SGD_SHA256</param>
    /// <returns>签名值</returns>
    public static string SignFile(string strFileName, WelveLioType.EpCreateTBFileHashMode nDigest)
    {
        // Uses the EpCreateTBFileHashMode enum for the digest, not the short codes used by
        // EpSignData and FileVerify.
        string rValue = cABase.SignFile(strFileName, nDigest);
        return rValue;
    }

    /// <summary>
    /// 验证文件数字签名
    /// </summary>
    /// <param name="strFileName">输入参数，字符串格式，签名文件名</param>
    /// <param name="strCer">>输入参数，字符串格式，Base64编码，数字证书</param>
    /// <param name="StrDs">输入参数，字符串格式，Base64编码，签名值</param>
    /// <param name="nDigest">输入参数，数据摘要算法，MD2 - SGD_MD2, MD5 - SGD_MD5, SHA-1 - SGD_SHA1, SHA-256 - SGD_SHA256</param>
    /// <param name="strAddress">部署C_API_OCSP的计算机的DNS名或IP地址</param> 
    /// <param name="intPort">侦听端口号</param>
    /// <param name="intSerVerify">判断使用C_API_OCSP进行OCSP在线验证还是使用CRL进行验证  0  不使用在线验证;1  使用在线验证</param>
    /// <returns>不分CA类型都适用，IE才会调用到</returns>
    public static string FileVerify(string strFileName, string strCer, string StrDs, short nDigest, string strAddress, short intPort, short intSerVerify)
    {
        // File counterpart of EpDataVerify: the file name takes the place of the original data,
        // and the other six arguments are forwarded unchanged.
        string rValue = cABase.FileVerify(strFileName, strCer, StrDs, nDigest, strAddress, intPort, intSerVerify);
        return rValue;
    }

    /// <summary>
    /// GetSeparatorC and GetSeparator are separate backend calls. The two are not derived from each
    /// other here.
    /// </summary>
    public static string GetSeparatorC()
    {
        return cABase.GetSeparatorC();
    }

    public static string GetSeparator()
    {
        return cABase.GetSeparator();
    }

    /// <summary>
    /// Multi-file build: OrgFileCount and ZBBCertsCount travel alongside the path strings that they
    /// count, and all fifteen arguments are forwarded in order.
    /// </summary>
    public static string CreateLastTBFileExt(string strOrgFilePaths, int OrgFileCount, string strTBFilePath, string strZBDLCertPath, string strTBRCertsPath, string strZBBCertPath, int ZBBCertsCount, int intCryptType, int nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion)
    {
        // The empty initial value is always overwritten by the backend result on the next line. It
        // is never returned itself.
        string buildRtn = "";

        buildRtn = cABase.CreateLastTBFileExt(strOrgFilePaths, OrgFileCount, strTBFilePath, strZBDLCertPath, strTBRCertsPath, strZBBCertPath, ZBBCertsCount, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion);
        return buildRtn;
    }

    /// 方法名称：CreateLastTBFile
    /// 实现功能：创建加密文档
    /// @param      strOrgFilePath     [in]      签名制作文件名
    /// @param      strTBFilePath      [in]      生成加密文档文件名
    /// @param      strCertPath        [in]      签名人证书名
    /// @param      intCryptType       [in]      加密方式 1=使用SHA_1方式制作摘要值，并进行基于RSA的私钥加密 
    /// @param      nDigest            [in]      加密方式 2=使用系统默认方式制作摘要值，并进行基于RSA的私钥加密 3=使用SHA_1方式制作摘要值，并进行基于RSA的私钥加密以及AES加密 4=使用系统默认方式制作摘要值，并进行基于RSA的私钥加密以及AES加密
    /// @param         strFileType        [in]      文件类型 doc wps  pdf  html  htm xls ole2cfb ole2cfbxml ole2cfbvbaxml
    public static string CreateLastTBFile(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        // The same initial empty value pattern: the backend's return string, including any error
        // text it produces, is what the caller gets.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFileJSZX
    /// 实现功能：创建加密文档
    public static string CreateLastTBFileJSZX(string strOrgFilePath, string strTBFilePath, string strCertPath, string strZXCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        // Differs from CreateLastTBFile only by the extra strZXCertPath, which is passed in fourth
        // position.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFileJSZX(strOrgFilePath, strTBFilePath, strCertPath, strZXCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFileZJS
    /// 实现功能：创建加密文档
    public static string CreateLastTBFileZJS(string strOrgFilePath, string strTBFilePath, string strCertPath, string strZJSCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        // Like the JSZX variant, with strZJSCertPath as the extra certificate path.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFileZJS(strOrgFilePath, strTBFilePath, strCertPath, strZJSCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// <summary>
    /// Overload selected by the int second parameter. OrgFileCountstring is an int despite its
    /// name, and it is forwarded in second position.
    /// </summary>
    public static string CreateLastTBFileZJS(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, string strZJSCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFileZJS(strOrgFilePath, OrgFileCountstring, strTBFilePath, strCertPath, strZJSCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFile
    /// 实现功能：创建加密文档   
    public static string CreateLastTBFile(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        // Overload of CreateLastTBFile with the int count after the first path. Overload
        // resolution picks it by argument types alone.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile(strOrgFilePath, OrgFileCountstring, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFileMore
    /// 实现功能：创建加密文档，标段名称可以为中文  
    public static string CreateLastTBFileMore(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType, string strPMName)
    {
        // Adds strPMName as the last argument, after strFileType.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFileMore(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType, strPMName);

        return buildRtn;
    }

    /// <summary>
    /// Has the same parameter list as CreateLastTBFileMore but calls the backend's
    /// CreateLastTBFile_NJSL. Only the method name selects the behaviour.
    /// </summary>
    public static string CreateLastTBFile_NJSL(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType, string strPMName)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_NJSL(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType, strPMName);

        return buildRtn;
    }

    /// <summary>
    /// Suffix variants such as _SM2, _Old and _3DES each call the backend method of the same name.
    /// No argument is changed on the way.
    /// </summary>
    public static string CreateLastTBFile_SM2(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_SM2(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    public static string CreateLastTBFile_Old(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_Old(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }


    /// <summary>
    /// Count-taking form of the _SM2 variant, ordered like the count-taking CreateLastTBFile.
    /// </summary>
    public static string CreateLastTBFile_SM2(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_SM2(strOrgFilePath, OrgFileCountstring, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// <summary>
    /// The _3DES pair follows the same single-file and count-taking split as _SM2.
    /// </summary>
    public static string CreateLastTBFile_3DES(string strOrgFilePath, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_3DES(strOrgFilePath, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    public static string CreateLastTBFile_3DES(string strOrgFilePath, int OrgFileCountstring, string strTBFilePath, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strFileType)
    {
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_3DES(strOrgFilePath, OrgFileCountstring, strTBFilePath, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strFileType);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFile_HB
    /// 实现功能：创建加密文档
    public static string CreateLastTBFile_HB(string strOrgFilePath, string strTBFilePath,string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
    {
        // The _HB signature differs from the others: it adds strPwd before the certificate path
        // and ends with strSoftVersionHash instead of strFileType.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_HB(strOrgFilePath, strTBFilePath, strPwd, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion, strSoftVersionHash);

        return buildRtn;
    }

    /// 方法名称：CreateLastTBFile_HB
    /// 实现功能：创建加密文档 
    [Obsolete("不支持，代码将被删除")]
    public static string CreateLastTBFile_HB(string strOrgFilePath,int OrgFileCountstring, string strTBFilePath, string strPwd, string strCertPath, int intCryptType, short nDigest, string TBFileGuid, string FileGLGuid, string strBiaoDuanNo, string strBiaoDuanName, string strVersion, string strSoftVersion, string strSoftVersionHash)
    {
        // Count-taking _HB form: the int count is inserted after the first path, and everything
        // else is the same as the overload above.
        string buildRtn = "";
        buildRtn = cABase.CreateLastTBFile_HB(strOrgFilePath, OrgFileCountstring, strTBFilePath, strPwd, strCertPath, intCryptType, nDigest, TBFileGuid, FileGLGuid, strBiaoDuanNo, strBiaoDuanName, strVersion, strSoftVersion,strSoftVersionHash);

        return buildRtn;
    }

    /// <summary>
    /// Dictionary-based build. The keys it expects are interpreted by the backend, and the result
    /// is a RtnMsg object rather than a string.
    /// </summary>
    public static NorvoBex.TBFile.RtnMsg CreateTBFile(Dictionary<string, string> dicParam)
    {
        return cABase.CreateTBFile(dicParam);
    }

    /// 方法名称：EpCreateZBFile
    /// 实现功能：创建指标文件
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateZBFile(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
    {
        // Builds its own CaVendor2Backend and never reads cABase or currentCAType, so it runs the
        // same way whatever CAInit selected, even before CAInit has run.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        // All fourteen arguments pass through, and the backend's int result is returned as is.
        buildRtn = ca.CreateZBFile(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);

        return buildRtn;
    }

    /// 方法名称：EpCreateZBFileMore
    /// 实现功能：创建指标文件,标段名可以为中文
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateZBFileMore(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName,string SoftVersion, string SoftVersionHash)
    {
        // Another private CaVendor2Backend, built per call like the one in EpCreateZBFile.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateZBFileMore(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash);

        return buildRtn;
    }


    /// <summary>
    /// Overload that adds CAType and PlatFormCode as strings. This CAType is only forwarded to the
    /// backend and does not choose a backend here; the class is CaVendor2 regardless.
    /// </summary>
    public static int EpCreateZBFileMore(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName,string SoftVersion, string SoftVersionHash , string CAType,string PlatFormCode)
    {
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        // Calls the WithPlatform method of the backend, not CreateZBFileMore, so the two overloads
        // reach different backend methods.
        buildRtn = ca.CreateZBFileMoreWithPlatform(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash, CAType, PlatFormCode);

        return buildRtn;
    }
    /// 方法名称：EpCreateZBFileExMore
    /// 实现功能：创建指标文件,标段名可以为中文
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateZBFileExMore(string strOrgFilePath, string strZBFilePath, string ZBFileGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string ZBFileDigitalSignal, string ZBFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string PMName,string SoftVersion, string SoftVersionHash)
    {
        // Takes PMName before SoftVersion. The argument order must match CreateZBFileExMore
        // exactly, because all of these are plain strings.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateZBFileExMore(strOrgFilePath, strZBFilePath, ZBFileGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, ZBFileDigitalSignal, ZBFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, PMName, SoftVersion, SoftVersionHash);

        return buildRtn;
    }

    /// 方法名称：EpCreateDYFileMore
    /// 实现功能：创建签章文件,标段名可以为中文        
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateDYFileMore(string strOrgFilePath, string strDYFilePath, string DYGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DYFileDigitalSignal, string DYFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName,string SoftVersion, string SoftVersionHash)
    {
        // Uses its own CaVendor2Backend, independent of the backend chosen by CAInit.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateDYFileMore(strOrgFilePath, strDYFilePath, DYGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, DYFileDigitalSignal, DYFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash);

        return buildRtn;
    }

    /// <summary>
    /// Platform overload: CAType and PlatFormCode are forwarded as text to
    /// CreateDYFileMoreWithPlatform.
    /// </summary>
    public static int EpCreateDYFileMore(string strOrgFilePath, string strDYFilePath, string DYGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DYFileDigitalSignal, string DYFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName,string SoftVersion, string SoftVersionHash, string CAType,string PlatFormCode)
    {
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateDYFileMoreWithPlatform(strOrgFilePath, strDYFilePath, DYGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, DYFileDigitalSignal, DYFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, SoftVersion, SoftVersionHash, CAType, PlatFormCode);

        return buildRtn;
    }

    /// 方法名称：EpCreateBDFile
    /// 实现功能：创建招标文件蒙文版        
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateBDFile(string strOrgFilePath, string strBDFilePath, string BDGuid, string UserIdentifier, string ZBRPublicKey, string BDFileDigitalSignal, string BDFileDigitalSignalHash, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
    {
        // Same pattern for the BD file, without the encryption key and CAD arguments that the ZB
        // and DY builders take.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateBDFile(strOrgFilePath, strBDFilePath, BDGuid, UserIdentifier, ZBRPublicKey, BDFileDigitalSignal, BDFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName);

        return buildRtn;
    }

    /// <summary>
    /// Platform form of EpCreateBDFile. CAType is a string passed to the backend, and the backend
    /// class is fixed to CaVendor2.
    /// </summary>
    public static int EpCreateBDFile(string strOrgFilePath, string strBDFilePath, string BDGuid, string UserIdentifier, string ZBRPublicKey, string BDFileDigitalSignal, string BDFileDigitalSignalHash, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName, string CAType,string PlatFormCode)
    {
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        buildRtn = ca.CreateBDFileWithPlatform(strOrgFilePath, strBDFilePath, BDGuid, UserIdentifier, ZBRPublicKey, BDFileDigitalSignal, BDFileDigitalSignalHash, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, CAType, PlatFormCode);

        return buildRtn;
    }

    /// 方法名称：EpCreateDYFile
    /// 实现功能：创建标段签章文件，标段名称不可以为中文     
    [Obsolete("删除，此方法调用不合理")]
    public static int EpCreateDYFile(string strOrgFilePath, string strDYFilePath, string DYGuid, string UserIdentifier, string ZBRPublicKey, string ZBREncryptPublicKey, string DYFileDigitalSignal, string DYFileDigitalSignalHash, int IsHaveCAD, string BiaoDuanNo, string BiaoDuanName, string UnitName, string Version, string SoftName)
    {
        // Builds a private CaVendor2Backend in the same way as the other file builders.
        CaVendor2.CaVendor2Backend ca = new CaVendor2.CaVendor2Backend();

        int buildRtn;
        // Delegates to CreateDYFileMore with "" for SoftVersion and SoftVersionHash. The call is
        // therefore the same as EpCreateDYFileMore(..., SoftName, "", "").
        buildRtn = ca.CreateDYFileMore(strOrgFilePath, strDYFilePath, DYGuid, UserIdentifier, ZBRPublicKey, ZBREncryptPublicKey, DYFileDigitalSignal, DYFileDigitalSignalHash, IsHaveCAD, BiaoDuanNo, BiaoDuanName, UnitName, Version, SoftName, "", "");

        return buildRtn;
    }

    /// 方法名称：EpDecryptFile
    /// 实现功能：解密标书文件  
    [Obsolete("请产品组删除,使用EpDecryptFile(string strEncFile, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount)方法")]
    public static bool EpDecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify)
    {
        bool buildRtn;
        // All four strings, including strVerify, reach the backend's four-argument DecryptFile.
        buildRtn = cABase.DecryptFile(strEncName, strSourceFile, strSK, strVerify);

        return buildRtn;
    }

    /// 方法名称：EpDecryptFile
    /// 实现功能：解密标书文件，指定解密算法  
    [Obsolete("请产品组删除,使用EpDecryptFile(string strEncFile, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount)方法")]
    public static bool EpDecryptFile(string strEncName, string strSourceFile, string strSK, string strVerify, int iTechOrEconFlag)
    {
        bool buildRtn;
        // strVerify is not forwarded: "" goes in its place, and iTechOrEconFlag selects the
        // backend's five-argument overload.
        buildRtn = cABase.DecryptFile(strEncName, strSourceFile, strSK, "", iTechOrEconFlag);

        return buildRtn;
    }

    /// 方法名称：EpDecryptFile
    /// 实现功能：解密标书文件        
    public static string EpDecryptFile(string strEncFile, string strSourceFile, string strSK, WelveLioType.EpCreateTBFileAlgorithm Algorithm, int iTechOrEconFlag, int iTotalFileCount)
    {
        // Fills the backend's extra parameters with fixed values: an empty string,
        // EpCreateTBFileOrgFileType.OrgFile and 0L. Callers of this wrapper cannot set them.
        return cABase.DecryptFile(strEncFile, strSourceFile, strSK, Algorithm, iTechOrEconFlag, iTotalFileCount, "", WelveLioType.EpCreateTBFileOrgFileType.OrgFile, 0L);
    }

    /// 方法名称：GetEncryptSK
    /// 实现功能：获得加密参数   
    public static string GetEncryptSK(string strData, string strCertPath)
    {
        // GetEncryptSK and GetDecryptSK both go to the active backend, so a value from one is
        // meant for the same backend's counterpart.
        return cABase.GetEncryptSK(strData, strCertPath);
    }

    /// 方法名称：GetDecryptSK
    /// 实现功能：解密加密参数   
    public static string GetDecryptSK(string strData)
    {
        // Only the data string is passed, and no certificate path, unlike GetEncryptSK.
        return cABase.GetDecryptSK(strData);
    }

    /// 方法名称：GetMACAddr
    /// 实现功能：获取MAC地址  
    public static string GetMACAddr()
    {
        // Read through the backend, unlike GetMac and GetiWebOAMac, which call ComFunction
        // directly.
        return cABase.GetMACAddr();
    }

    /// 方法名称：EpGetHardDiskID
    /// 实现功能：获得当前操作系统所在硬盘id  
    public static string EpGetHardDiskID()
    {
        // Calls ComFunction directly and never reads cABase, so it works without CAInit.
        return NorvoBex.ComFunction.GetHardDiskID();
    }

    /// 方法名称：EpGetCPUID
    /// 实现功能：获得当前CPUID
    public static string EpGetCPUID()
    {
        // The backend supplies the CPU ID here, whereas GetiWeboaCPUID and GetiWeboaCPUIDAll use
        // ComFunction.
        return cABase.GetCPUID();
    }

    /// 方法名称：GetCurrentMachineKey
    /// 实现功能：获得当前机器串的摘要  
    public static string GetCurrentMachineKey(WelveLioType.EpCreateTBFileHashMode algorithm = NorvoBex.WelveLioType.EpCreateTBFileHashMode.MD5)
    {
        // Chain: GetCurrentMachineKey2 returns the backend's raw machine string, which is encoded
        // as UTF-8 and hashed with the chosen mode, MD5 by default. The output text format is
        // whatever HashString returns.
        return NorvoBex.ComFunction.HashString(GetCurrentMachineKey2(), System.Text.Encoding.UTF8, algorithm);
    }

    /// <summary>
    /// 客户端提取当前机器都有哪些ip
    /// </summary>
    public static string GetHostName()
    {
        // Forwards to ComFunction.GetHostName with no backend involvement, despite the summary's
        // mention of IP addresses.
        return NorvoBex.ComFunction.GetHostName();
    }

    /// <summary>
    /// Each helper from here to GetiWeboaCPUIDAll forwards straight to a ComFunction method of the
    /// same name and never reads cABase.
    /// </summary>
    public static string GetiWebOAIp()
    {
        return NorvoBex.ComFunction.GetiWebOAIp();
    }

    public static string GetActiveIp()
    {
        return NorvoBex.ComFunction.GetActiveIp();
    }

    public static string GetiWebOAMac(string mode)
    {
        return NorvoBex.ComFunction.GetiWebOAMac(mode);
    }

    public static string GetMac(string mode)
    {
        return NorvoBex.ComFunction.GetMac(mode);
    }

    public static string GetiWebOAMacExt()
    {
        return NorvoBex.ComFunction.GetiWebOAMacExt();
    }

    public static string GetiWeboaCPUID()
    {
        return NorvoBex.ComFunction.GetiWeboaCPUID();
    }

    public static string GetiWeboaMotherBoardSerialNumber()
    {
        return NorvoBex.ComFunction.GetiWeboaMotherBoardSerialNumber();
    }

    public static string GetiWeboaHardDeskID4WMI()
    {
        return NorvoBex.ComFunction.GetiWeboaHardDeskID4WMI();
    }

    public static string GetiWeboaHDAll()
    {
        return NorvoBex.ComFunction.GetiWeboaHDAll();
    }

    public static string GetiWeboaCPUIDAll()
    {
        return NorvoBex.ComFunction.GetiWeboaCPUIDAll();
    }

    public static string GetCurrentMachineKey2()
    {
        // The unhashed counterpart of GetCurrentMachineKey. It comes from the backend, so its
        // content depends on the code passed to CAInit.
        return cABase.GetCurrentMachineKey();
    }


    /// 方法名称：GetDriverVersion
    /// 实现功能：获取硬件驱动版本号        
    public static string GetDriverVersion(string DQCode)
    {
        // DQCode is passed to ComFunction unchanged. The backend is not used.
        return NorvoBex.ComFunction.GetDriverVersion(DQCode);
    }

    /// 方法名称：GetMotherBoardSerialNumber
    /// 实现功能：获取主板序列号        
    public static string GetMotherBoardSerialNumber()
    {
        // The motherboard and BIOS values come from the backend, unlike
        // GetiWeboaMotherBoardSerialNumber, which uses ComFunction.
        return cABase.GetMotherBoardSerialNumber();
    }

    /// 方法名称：GetBiosID
    /// 实现功能：获取BIOS序列号        
    public static string GetBiosID()
    {
        return cABase.GetBiosID();
    }

    /// 方法名称：EncryptStr
    /// 实现功能：根据指标文件加密文件Mac生成器客户端的注册相关信息 
    public static string EncryptStr(string Mac, string Pwd)
    {
        // Two-argument form: any text encoding choice is left to the backend's own overload.
        return cABase.EncryptStr(Mac, Pwd);
    }

    /// 方法名称：EncryptStr
    /// 实现功能：根据指标文件加密文件Mac生成器客户端的注册相关信息 
    public static string EncryptStr(string Mac, string Pwd,Encoding e)
    {
        // Passes the caller's Encoding through to the backend.
        return cABase.EncryptStr(Mac, Pwd,e);
    }

    /// 方法名称：DecryptEx
    /// 实现功能：加密文档校验客户端的注册相关信息
    public static string DecryptEx(string MacCry, StringBuilder strOut)
    {
        // The caller's StringBuilder is handed to the backend as is. Any text the backend appends
        // to it is visible to the caller after the call, alongside the returned string.
        return cABase.DecryptEx(MacCry, strOut);
    }

    /// 方法名称：HashFile
    /// 实现功能：哈希实现
    public static string HashFile(string strFileName)
    {
        // Hashes the file through ComFunction.GetSHA1Hash whatever backend is active. The SM3File
        // wrapper below is the backend-specific option.
        return NorvoBex.ComFunction.GetSHA1Hash(strFileName);
    }

    public static bool IsPersionalKey()
    {
        // The bool comes straight from the backend, and no currentCAType check is applied.
        return cABase.IsPersionalKey();
    }

    /// <summary>
    /// 检查用户Key口令
    /// </summary>
    public static int Ep_CheckUserPin(string StrPwd)
    {
        // The PIN goes to the backend unchanged, and its int status code is returned.
        return cABase.CheckUserPin(StrPwd);
    }




    /// 方法名称：CheckKey
    /// 实现功能：检测是否开启了驱动检测
    public static string CheckKey()
    {
        // Only code 133 reaches the backend's CheckKey. Example: after CAInit(133) the backend
        // answer is returned, and after CAInit(54) the result is "false" without calling the
        // backend.
        if (currentCAType == 133)
        {
            return cABase.CheckKey();
        }
        // A string literal, not a bool, so callers compare text. It is also returned after
        // CAInit(string) unless the last integer code was 133.
        return "false";
    }

    /// 方法名称：Ep_GetCerType
    public static int Ep_GetCerType()
    {
        // The int certificate type comes from the backend without translation.
        return cABase.GetCerType();
    }

    /// 方法名称：GetCertSubject
    /// 实现功能：获得证书拥有者信息
    public static string GetCertSubject()
    {
        return cABase.GetCertSubject();
    }

    /// 方法名称：GetDevCompany
    /// 实现功能：获得Key厂商信息 
    public static string GetDevCompany()
    {
        return cABase.GetDevCompany();
    }

    /// 方法名称：GetCurrentMachineKeyExt
    /// 实现功能：获得当前机器串特殊机器串，由公司定制需求产生
    public static string GetCurrentMachineKeyExt()
    {
        // Backend-specific machine string, separate from GetCurrentMachineKey2 and
        // GetCurrentMachineKeyAll. The three can differ.
        return cABase.GetCurrentMachineKeyExt();
    }

    /// 方法名称：GetEpSealData
    public static string GetEpSealData(int AreaType, string lic)
    {
        // Seal helpers from here to MakeNewSeal call ComFunction with the caller's area type or
        // user info and licence string. None of them reads cABase.
        return NorvoBex.ComFunction.GetEpSealData(AreaType, lic);
    }

    /// 方法名称：MakeSeal
    /// 实现功能：设计器生成印章
    public static string MakeSeal(int AreaType, string imgdata, string lic)
    {
        // MakeSeal and ModSeal take identical arguments and differ only in the ComFunction method
        // they call.
        return NorvoBex.ComFunction.MakeSeal(AreaType, imgdata, lic);
    }

    /// 方法名称：ModSeal
    /// 实现功能：设计器修改印章
    public static string ModSeal(int AreaType, string imgdata, string lic)
    {
        return NorvoBex.ComFunction.ModSeal(AreaType, imgdata, lic);
    }

    /// <summary>
    /// Takes user and seal info strings instead of an area type and image data.
    /// </summary>
    public static string MakeNewSeal(string UserInfo, string SealInfo, string Lic)
    {
        return NorvoBex.ComFunction.MakeNewSeal(UserInfo, SealInfo, Lic);
    }

    public static string RenewalKey(int mode, string strJson)
    {
        // mode and the JSON text are forwarded to the backend unchanged.
        return cABase.RenewalKey(mode, strJson);
    }

    public static string DataVerifyOnServerJsonModel(string OrgDate, string Cer, string Ds)
    {
        // Uses the current shared backend, unlike EpDataVerifyOnServerJsonModel, which uses a new
        // instance of the type it is given.
        return cABase.DataVerifyOnServerJsonModel(OrgDate, Cer, Ds);
    }

    /// 方法名称：GetCurrentMachineKeyAll
    /// 实现功能：获得当前机器串特殊机器串，由公司定制需求产生
    public static string GetCurrentMachineKeyAll()
    {
        // Third variant of the machine string, again taken from the active backend.
        return cABase.GetCurrentMachineKeyAll();
    }

    public static string IsUKIn()
    {
        // The file and device helpers from here to WriteFile use ComFunction and report results as
        // strings rather than bool.
        return NorvoBex.ComFunction.IsUKIn();
    }

    public static string IsFileExists(string srtFileName)
    {
        return NorvoBex.ComFunction.IsFileExists(srtFileName);
    }

    public static string DeleteFile(string srtFileName)
    {
        return NorvoBex.ComFunction.DeleteFile(srtFileName);
    }

    /// <summary>
    /// strAsnSeal is written to the named file by ComFunction. The backend takes no part.
    /// </summary>
    public static string WriteFile(string srtFileName, string strAsnSeal)
    {
        return NorvoBex.ComFunction.WriteFile(srtFileName, strAsnSeal);
    }

    public static string GenRandom_Key(int KeyLen)
    {
        // The key length is passed as given, so any range check is left to the backend.
        return cABase.GenRandom_Key(KeyLen);
    }

    public static string SM3Data(string strData)
    {
        // SM3Data and SM3File both go to the active backend, so their output form follows that
        // backend.
        return cABase.SM3Data(strData);
    }

    public static string SM3File(string Fielpath)
    {
        return cABase.SM3File(Fielpath);
    }

    /// <summary>
    /// strData is passed first, ahead of the input and output paths, and the int status code from
    /// the backend is returned.
    /// </summary>
    public static int SM4EncryptFile(string strData, string inFilepath, string outFilepath)
    {
        return cABase.SM4EncryptFile(strData, inFilepath, outFilepath);
    }

    /// <summary>
    /// Mirror of SM4EncryptFile with the same argument order, so the same strData and swapped paths
    /// reverse an encryption done through the same backend.
    /// </summary>
    public static int SM4DecryptFile(string strData, string inFilepath, string outFilepath)
    {
        return cABase.SM4DecryptFile(strData, inFilepath, outFilepath);
    }

    #endregion
}
