/*
 * Paired request/response codes: each even _REQ is followed by its odd _RES.
 */
namespace DSP.Config
{
    public enum DEFAULT
    {
        DevPos_REQ = 0X00,
        DevPos_RES = 0X01,
        FactorySettings_REQ = 0X02,
        FactorySettings_RES = 3,
        ResetToDefaults_REQ = 0X04,
        ResetToDefaults_RES = 0X05,
    }
}
