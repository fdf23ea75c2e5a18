/*
 * Reports removable volumes on the console. The constructor starts a WMI watcher for
 * Win32_VolumeChangeEvent with EventType 2 on a thread-pool thread, and watcher_EventArrived
 * prints the drive details of each matching event. CheckUsbDrives prints the removable drives that
 * are present when it is called. GetUSBDevices lists every Win32_PnPEntity as a USBDeviceInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Threading;

namespace pccleaner.Model
{
    public class UsbDetector
    {
        //https://msdn.microsoft.com/de-de/library/aa394464(v=vs.85).aspx
        public ManagementEventWatcher watcher;

        public UsbDetector()
        {
            // The watcher is created inside the work item, so the watcher field stays null until
            // that pool thread has run.
            ThreadPool.QueueUserWorkItem(state =>
            {
                watcher = new ManagementEventWatcher();
                var query = new WqlEventQuery("SELECT * FROM Win32_VolumeChangeEvent WHERE EventType = 2");
                watcher.EventArrived += watcher_EventArrived;
                watcher.Query = query;
                watcher.Start();
                // WaitForNextEvent blocks this pool thread until a matching event arrives.
                watcher.WaitForNextEvent();
            });
        }

        private static void watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            // The event's DriveName is read as text and wrapped in a DriveInfo, and the backslash
            // is stripped for display, so a root of E:\ prints as (E:).
            var driveName = e.NewEvent.Properties["DriveName"].Value.ToString();
            Console.WriteLine("Attached:" + driveName);
            var drive = new DriveInfo(driveName);
            Console.Write(string.Format("({0}) ", drive.Name.Replace("\\", "")));
            // Label, format and size can only be read from a ready drive, so a drive that is not
            // ready gets a short notice instead.
            if (drive.IsReady)
            {
                Console.WriteLine("Label: " + drive.VolumeLabel + ", Format: " + drive.DriveFormat + ", Size: " +
                                  drive.TotalSize + ", Type: " + drive.DriveType);
            }
            else
            {
                Console.WriteLine("Drive NOT ready.");
            }
        }

        internal static void CheckUsbDrives()
        {
            foreach (var drive in DriveInfo.GetDrives())
            {
                // Only Removable drives are listed, and a removable drive that is not ready prints
                // just its letter.
                if (drive.DriveType == DriveType.Removable)
                {

                    Console.Write(String.Format("({0}) ", drive.Name.Replace("\\", "")));
                    if (drive.IsReady)
                    {
                        Console.WriteLine("Label: " + drive.VolumeLabel + ", Format: " + drive.DriveFormat + ", Size: " + drive.TotalSize + ", Type: " + drive.DriveType);
                    }
                }
            }

            Console.WriteLine("USB Detector ready");
        }

        private static List<USBDeviceInfo> GetUSBDevices()
        {
            var devices = new List<USBDeviceInfo>();

            ManagementObjectCollection collection;
            // The searcher is disposed right after Get, while the returned collection is iterated
            // afterwards and disposed by hand at the end.
            using (var searcher = new ManagementObjectSearcher(@"Select * From Win32_PnPEntity"))
                collection = searcher.Get();

            foreach (var device in collection)
            {
                // Each property is cast to string, so a missing value comes through as null.
                devices.Add(new USBDeviceInfo(
                (string)device.GetPropertyValue("DeviceID"),
                (string)device.GetPropertyValue("PNPDeviceID"),
                (string)device.GetPropertyValue("Description")
                ));
            }

            collection.Dispose();
            return devices;
        }
    }

    /// <summary>
    /// A read-only record of three WMI identity strings, set once by its constructor.
    /// </summary>
    class USBDeviceInfo
    {
        public USBDeviceInfo(string deviceID, string pnpDeviceID, string description)
        {
            DeviceID = deviceID;
            PnpDeviceID = pnpDeviceID;
            Description = description;
        }
        public string DeviceID { get; private set; }
        public string PnpDeviceID { get; private set; }
        public string Description { get; private set; }
    }
}
