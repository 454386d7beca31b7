/*
 * Single shared connection to a USB HID device. GetDeviceList walks the present HID interfaces
 * through SetupAPI and keeps the paths whose vendor and product IDs match the configuration.
 * OpenUSBHid opens one of those paths for overlapped read and write and starts a background
 * thread. That thread strips the report ID from each 65-byte input report and passes the 64 data
 * bytes to DevManager.AddDataToProcessList. Writes add a zero report ID. hidDevice is shared
 * between the caller and the read thread, and an I/O failure on either side closes it, which makes
 * IsConnect false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using WpfApp.Configuration;
using WpfApp.NetData;

namespace WpfApp.USBLib
{
    /// <summary>
    /// USB-HID收发：64字节报文(前加报告ID 0)，读线程把每个报文交给 DevManager.AddDataToProcessList
    /// </summary>
    public class USBHID
    {
        /// <summary>
        /// One report-ID byte followed by 64 data bytes.
        /// </summary>
        private const int ReportLength = 65;
        private static readonly USBHID instance = new USBHID();
        private Thread _readThread;

        public static USBHID Instance
        {
            get { return instance; }
        }

        public FileStream hidDevice { get; private set; }

        public bool IsConnect
        {
            get { return hidDevice != null && hidDevice.CanWrite; }
        }

        /// <summary>
        /// 按配置的VID/PID查找HID设备路径；没有HID接口时返回空表
        /// </summary>
        public List<string> GetDeviceList()
        {
            List<string> list = new List<string>();
            try
            {
                HIDAPI.HidD_GetHidGuid(out Guid hidGuid);
                IntPtr infoSet = HIDAPI.SetupDiGetClassDevs(ref hidGuid, IntPtr.Zero, IntPtr.Zero, HIDAPI.DIGCF_PRESENT | HIDAPI.DIGCF_DEVICEINTERFACE);
                SP_DEVICE_INTERFACE_DATA data = new SP_DEVICE_INTERFACE_DATA();
                // cbSize must be set before enumeration, or the SetupAPI calls reject the
                // structure.
                data.cbSize = Marshal.SizeOf(data);
                // The loop ends when enumeration returns false at the first index with no
                // interface.
                for (int i = 0; HIDAPI.SetupDiEnumDeviceInterfaces(infoSet, IntPtr.Zero, ref hidGuid, i, ref data); i++)
                {
                    // The first call passes no buffer and only obtains the required size.
                    HIDAPI.SetupDiGetDeviceInterfaceDetail(infoSet, ref data, IntPtr.Zero, 0, out int size, IntPtr.Zero);
                    IntPtr detail = Marshal.AllocHGlobal(size);
                    // The detail structure's cbSize is 8 in a 64-bit process and 4 plus the
                    // character size in a 32-bit one, which gives 6 for Unicode.
                    Marshal.WriteInt32(detail, IntPtr.Size == 8 ? 8 : 4 + Marshal.SystemDefaultCharSize);
                    if (HIDAPI.SetupDiGetDeviceInterfaceDetail(infoSet, ref data, detail, size, out size, IntPtr.Zero))
                    {
                        // The device path string starts right after the 4-byte cbSize field.
                        string path = Marshal.PtrToStringAuto(detail + 4);
                        if (IsDevice(path))
                        {
                            list.Add(path);
                        }
                    }
                    // Freed on every pass, whether or not the detail call succeeded.
                    Marshal.FreeHGlobal(detail);
                }
                HIDAPI.SetupDiDestroyDeviceInfoList(infoSet);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
            }
            return list;
        }

        private static bool IsDevice(string path)
        {
            // Access 0 opens the device only to query its attributes, without read or write
            // rights.
            using (SafeFileHandle handle = HIDAPI.CreateFile(path, 0, HIDAPI.FILE_SHARE_READ_WRITE, IntPtr.Zero, HIDAPI.OPEN_EXISTING, 0, IntPtr.Zero))
            {
                HIDD_ATTRIBUTES attributes = new HIDD_ATTRIBUTES();
                attributes.Size = Marshal.SizeOf(attributes);
                return !handle.IsInvalid && HIDAPI.HidD_GetAttributes(handle, ref attributes)
                    && attributes.VendorID == DeviceConfig.SysConfig.UsbVendorId && attributes.ProductID == DeviceConfig.SysConfig.UsbProductId;
            }
        }

        public bool OpenUSBHid(string devicePath)
        {
            // Any device already open is closed first. Its read thread then ends on the disposed
            // stream and, since hidDevice no longer refers to that stream, does not close the new
            // one.
            Close();
            SafeFileHandle handle = HIDAPI.CreateFile(devicePath, HIDAPI.GENERIC_READ | HIDAPI.GENERIC_WRITE, HIDAPI.FILE_SHARE_READ_WRITE, IntPtr.Zero, HIDAPI.OPEN_EXISTING, HIDAPI.FILE_FLAG_OVERLAPPED, IntPtr.Zero);
            if (handle.IsInvalid)
            {
                return false;
            }
            // isAsync true matches the FILE_FLAG_OVERLAPPED handle. The buffer holds one report.
            hidDevice = new FileStream(handle, FileAccess.ReadWrite, ReportLength, true);
            _readThread = new Thread(ReadProc)
            {
                Name = "UsbReadThread",
                IsBackground = true
            };
            // The stream is passed as thread state so the thread keeps working on the stream it
            // was started for, even after hidDevice changes.
            _readThread.Start(hidDevice);
            return true;
        }

        public void WriteUSBHidValue(byte[] frame)
        {
            // A local copy keeps a concurrent Close from nulling the field between the check and
            // the write.
            FileStream device = hidDevice;
            if (device == null)
            {
                return;
            }
            byte[] report = new byte[ReportLength];
            // Byte 0 stays 0 as the report ID. A 10-byte frame fills bytes 1 to 10 and leaves the
            // rest zero, and anything past 64 bytes is dropped.
            Array.Copy(frame, 0, report, 1, Math.Min(frame.Length, ReportLength - 1));
            try
            {
                device.Write(report, 0, report.Length);
            }
            catch (IOException)
            {
                // A failed write closes the device, so IsConnect reports false afterwards.
                Close();
            }
        }

        private void ReadProc(object state)
        {
            FileStream device = (FileStream)state;
            byte[] report = new byte[ReportLength];
            try
            {
                // A read returning 0 ends the loop, as do the I/O and disposal exceptions caught
                // below.
                while (device.Read(report, 0, ReportLength) > 0)
                {
                    byte[] frame = new byte[ReportLength - 1];
                    Array.Copy(report, 1, frame, 0, frame.Length);
                    DevManager.AddDataToProcessList(DevManager.USB_IP, frame, 0, false);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
            }
            // Closes only if this thread's stream is still the current one, so a device opened
            // meanwhile is left alone.
            if (hidDevice == device)
            {
                Close();
            }
        }

        private void Close()
        {
            FileStream device = hidDevice;
            // The field is cleared before disposal so other threads see no device rather than a
            // disposed stream.
            hidDevice = null;
            device?.Dispose();
        }
    }

    public class USBEventArgs : EventArgs
    {
        public USBMsg USBMsg;
    }

    public class USBMsg
    {
        public byte[] Payload;
    }
}
