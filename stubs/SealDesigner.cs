// Stand-in for the seal-designer component of the key device's driver. Every call carries a licence string; its
// licence check stays in force and no licence is issued here, so it refuses every call, and a refused call makes no
// seal: "".
namespace StandIns
{
    public static class SealDesigner
    {
        private static string Refuse(string lic)
        {
            return "";
        }

        public static string GetEpSealData(int areaType, string lic)
        {
            return Refuse(lic);
        }

        public static string MakeSeal(int areaType, string imgdata, string lic)
        {
            return Refuse(lic);
        }

        public static string ModSeal(int areaType, string imgdata, string lic)
        {
            return Refuse(lic);
        }

        public static string MakeNewSeal(string userInfo, string sealInfo, string lic)
        {
            return Refuse(lic);
        }
    }
}
