using Microsoft.VisualBasic;
using System;
using System.Management;

namespace MireTra
{
    [Microsoft.VisualBasic.CompilerServices.StandardModule]
    internal sealed class MainModule
    {
        /// <summary>
        /// One argument: the start of the device description to look for.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            string[] arguments;
            // Interaction.Command returns the raw command line after the program name, not a
            // parsed argument array.
            string selectedDevice = Interaction.Command();
            if (selectedDevice.Length == 0)
            {
                Console.Out.WriteLine("ERROR - Wrong number of arguments");
                return;
            }

            // Split() with no arguments splits on whitespace, so a description containing spaces
            // is rejected; two adjacent spaces also yield an empty entry and fail this check.
            arguments = selectedDevice.Split();
            if (arguments.Length != 1)
            {
                Console.Out.WriteLine("ERROR - Wrong number of arguments");
                return;
            }

            // Compare to device we know
            string deviceMatched = getCOMforDevice(arguments[0].ToUpper());
            // An empty result is the only signal for no match, because a matched port never has an
            // empty DeviceID.
            if (deviceMatched.Length == 0)
            {
                Console.Out.WriteLine("NOT_CONNECTED");
            }
            else
            {
                Console.Out.WriteLine(deviceMatched);
            }

        }

        // Gets COM port number for given device
        public static string getCOMforDevice(string deviceDescription)
        {
            string returnCOM = "";
            // Create query (Listing all of serial ports)
            string descriptionQuery = "SELECT * FROM Win32_SerialPort";

            // Create object
            using (var device = new ManagementObjectSearcher(descriptionQuery))
            // Take connected device in Object format
            using (ManagementObjectCollection availableDevices = device.Get())
            // Scan collection and locate the device by its description
            using (var enumerator = availableDevices.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ManagementObject targetDevice;
                    targetDevice = (ManagementObject)enumerator.Current;
                    // DeviceID is the port name, such as "COM3", that gets printed.
                    string DeviceID = targetDevice.Properties["DeviceID"].Value.ToString();
                    string Description = targetDevice.Properties["Description"].Value.ToString();
                    // The argument was upper-cased by the caller and the description is
                    // upper-cased here, so the prefix match ignores case; an empty prefix would
                    // match the first port.
                    if (Description.ToUpper().StartsWith(deviceDescription))
                    {
                        returnCOM = DeviceID;
                        // Only the first matching port is returned, in the order WMI lists them.
                        break;
                    }
                }
            }

            // Return COM Port number
            return returnCOM;
        }

    }

}
