/*
 * Enumerates the machine's network adapters and classifies them by reading each adapter's
 * Connection key in the registry under HKLM. GetNetworkInterfaceMessage rebuilds the shared
 * _nciList with each adapter's properties, card type and non-loopback IPv4 addresses, keeping only
 * adapters that have at least one such address; GetLocalMAC in CNetMomitor2 searches that list.
 * GetPhysicsNetworkCardIP does not touch the list and returns the IPv4 addresses of adapters whose
 * PnP instance ID marks them as PCI or composite-bus devices.
 */
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using Microsoft.Win32;

namespace MyLib2018
{
    public class CReadNetCard
    {
        /// <summary>
        /// 获取网卡信息
        /// </summary>
        public static List<NetCardInfo> _nciList = new List<NetCardInfo>();

        public static void GetNetworkInterfaceMessage()
        {
            Debug.Print("<<====================输出网卡信息====================>>");
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            // Cleared before filling, so each call replaces the list rather than appending to it.
            _nciList.Clear();

            foreach (NetworkInterface adapter in nics)
            {
                NetCardInfo nci = new NetCardInfo();
                // Unknown card unless a test below matches; when the registry key is missing,
                // nci.fCardType is never assigned at all.
                string fCardType = "未知网卡";
                //判断类型的路径
                string connectionKeyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + "\\Connection";
                // Opened read-only; null when the key does not exist.
                RegistryKey connectionKey = Registry.LocalMachine.OpenSubKey(connectionKeyPath, false);
                if (connectionKey != null)
                {
                    string fPnpInstanceID = connectionKey.GetValue("PnpInstanceID", "").ToString();
                    int fMediaSubType = Convert.ToInt32(connectionKey.GetValue("MediaSubType", 0));
                    // A PnP ID starting with PCI or USB, or containing COMPOSITEBUS in any case,
                    // means a physical card; only if that fails does MediaSubType 1 mean virtual
                    // and 2 wireless. The Length > 3 checks keep Substring from throwing on IDs
                    // shorter than three characters.
                    if ((fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "PCI") || (fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "USB") || fPnpInstanceID.ToUpper().Contains("COMPOSITEBUS"))
                    { fCardType = "物理网卡"; }
                    //上面的方法使用应该没有问题。下面判断经常出问题，只能作为双判断使用。
                    else if (fMediaSubType == 1)
                    { fCardType = "虚拟网卡"; }
                    else if (fMediaSubType == 2)
                    { fCardType = "无线网卡"; }
                    Debug.Print("fMediaSubType:" + fMediaSubType.ToString() + ",fPnpInstanceID:" + fPnpInstanceID);
                    nci.fCardType = fCardType;
                    connectionKey.Close();
                }
                nci.adapter.Id = adapter.Id;
                nci.adapter.Name = adapter.Name;
                nci.adapter.Description = adapter.Description;
                nci.adapter.NetworkInterfaceType = adapter.NetworkInterfaceType.ToString();
                nci.adapter.IsReceiveOnly = adapter.IsReceiveOnly.ToString();
                nci.adapter.SupportsMulticast = adapter.SupportsMulticast.ToString();
                nci.adapter.Speed = adapter.Speed.ToString();
                // PhysicalAddress.ToString gives hex digits without separators, the form
                // GetLocalMAC later splits into pairs.
                nci.adapter.GetPhysicalAddress = adapter.GetPhysicalAddress().ToString();
                IPInterfaceProperties ipProperties = adapter.GetIPProperties();
                UnicastIPAddressInformationCollection unicastAddresses = ipProperties.UnicastAddresses;
                foreach (UnicastIPAddressInformation addressInfo in unicastAddresses)
                {
                    if (addressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        Debug.WriteLine("Ip Address .......... : {" + addressInfo.Address.ToString() + "}");
                        string ip = addressInfo.Address.ToString();
                        // The loopback address is not collected.
                        if (ip == "127.0.0.1")
                        {
                            continue;
                        }
                        nci.IPv4List.Add(ip);
                    }
                }
                Debug.WriteLine("");
                // Adapters with no remaining IPv4 address are left out of the list entirely.
                if (nci.IPv4List.Count == 0)
                {
                    continue;
                }
                _nciList.Add(nci);
            }
            Debug.Print("<<==================输出网卡信息结束==================>>");
        }

        /// <summary>
        /// Builds a fresh list on each call. Unlike the classifier above, USB devices are not
        /// matched, and no IPv4 address of a matching adapter is filtered out.
        /// </summary>
        public static IList<string> GetPhysicsNetworkCardIP()
        {
            List<string> sList = new List<string>();

            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();

            foreach (NetworkInterface adapter in nics)
            {

                string connectionKeyPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + "\\Connection";
                RegistryKey connectionKey = Registry.LocalMachine.OpenSubKey(connectionKeyPath, false);
                if (connectionKey != null)
                {
                    string fPnpInstanceID = connectionKey.GetValue("PnpInstanceID", "").ToString();
                    int fMediaSubType = Convert.ToInt32(connectionKey.GetValue("MediaSubType", 0));

                    if ((fPnpInstanceID.Length > 3 && fPnpInstanceID.Substring(0, 3) == "PCI") || fPnpInstanceID.ToUpper().Contains("COMPOSITEBUS"))
                    {

                        IPInterfaceProperties ipProperties = adapter.GetIPProperties();

                        UnicastIPAddressInformationCollection unicastAddresses = ipProperties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation addressInfo in unicastAddresses)
                        {
                            if (addressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                //获取ip v4

                                sList.Add(addressInfo.Address.ToString());
                            }
                        }
                    }
                    // Closed whether or not the adapter matched.
                    connectionKey.Close();
                }
            }
            return sList;
        }
    }
}
