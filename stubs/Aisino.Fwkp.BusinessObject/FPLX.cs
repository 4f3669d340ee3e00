// Stand-in for the host's invoice kinds (Aisino.Fwkp.BusinessObject.FPLX), numbered by their kind codes.
namespace Aisino.Fwkp.BusinessObject
{
    public enum FPLX
    {
        ZYFP = 0,
        PTFP = 2,
        JDCFP = 5,
        ESCFP = 6,
        HYFP = 9,
        JSFP = 25,
        DZFP = 26
    }
}
