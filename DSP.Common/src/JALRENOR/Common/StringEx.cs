/*
 * Extension methods check network-setting text: IPv4 addresses, subnet masks, DNS entries and
 * gateways, with the DNS and gateway checks reusing the IPv4 check.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace JALRENOR.Common
{
    public static class StringEx
    {
        public static bool IsValidIPAddress(this string ipAddress)
        {
            if (string.IsNullOrWhiteSpace(ipAddress)) return false;
            
            IPAddress ip;
            if (IPAddress.TryParse(ipAddress, out ip))
            {
                // Parsing also accepts IPv6 text such as "::1", which this family test rejects.
                return ip.AddressFamily == AddressFamily.InterNetwork;
            }

            return false;
        }

        public static bool IsValidSubnetMask(this string subnetMask)
        {
            if (string.IsNullOrWhiteSpace(subnetMask)) return false;

            IPAddress netmask = null;
            if (IPAddress.TryParse(subnetMask, out netmask))
            {
                byte[] maskBytes = netmask.GetAddressBytes();

                var previous = Byte.MaxValue;
                foreach (byte b in maskBytes)
                {
                    if(previous != Byte.MaxValue && b != 0 ) return false;
                    previous = b;
                }

                return true;
            }

            return false;
        }

        public static bool IsValidDNS(this string dns)
        {
            if (string.IsNullOrWhiteSpace(dns)) return false;

            if (dns.IsValidIPAddress()) return true;

            // Matches dot-separated labels of up to 63 characters that neither start nor end with
            // a hyphen, then a final label of 2 to 6 letters, as in "host.example.com".
            string pattern = @"^(([a-zA-Z0-9]([a-zA-Z0-9-]{0,61}[a-zA-Z0-9])?)\.)*[a-zA-Z]{2,6}$";

            return Regex.IsMatch(dns, pattern);
        }

        public static bool IsValidGateway(this string gateway)
        {
            if (string.IsNullOrWhiteSpace(gateway)) return false;

            return gateway.IsValidIPAddress();
        }
    }
}
