/*
 * Maps a designer version string to a designer. Versions "1", "2" and "4" each produce a new
 * DeviceDesigner1. Any other value, including null, falls to default and yields null, so callers
 * must check the result.
 */
namespace QACT_v3.DeviceDesigners
{
    public static class DeviceDesignerFactory
    {
        public static BaseDeviceDesigner GetDeviceDesigner(string devDsgnrVers)
        {
            BaseDeviceDesigner devDsgnr = null;
            switch(devDsgnrVers)
            {
                case "1":
                    devDsgnr = new DeviceDesigner1();
                    break;
                case "2":
                    devDsgnr = new DeviceDesigner1();
                    break;
                case "4":
                    devDsgnr = new DeviceDesigner1();
                    break;
                default:
                    break;
            }
            return devDsgnr;
        }
            
    }
}
