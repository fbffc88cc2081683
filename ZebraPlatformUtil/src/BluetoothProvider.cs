/*
 * Shares one reference-counted Bluetooth object. GetInstance counts every caller and creates and
 * enables the object on the first call. DisposeInstance decrements the count and disposes the
 * object at zero, so each GetInstance needs exactly one matching DisposeInstance.
 */
using Symbol.WPAN.Bluetooth;


namespace ZebraPlatformUtil
{
    public class BluetoothProvider
    {
        static Symbol.WPAN.Bluetooth.Bluetooth instance;
        static int instanceCount;

        private BluetoothProvider(){}

        public static Symbol.WPAN.Bluetooth.Bluetooth GetInstance()
        {
            instanceCount++;
            if (instance == null)
            {
                instance = new Symbol.WPAN.Bluetooth.Bluetooth();
                instance.Enable();
            }
            return instance;
        }

        public static void DisposeInstance() {
            instanceCount--;
            if (instanceCount==0 && instance != null) {
                instance.Dispose();
                instance = null;
            }
        }
    }
}
