/*
 * Checks IP address input at two levels. ContainsInvalidCharacter rejects anything other than
 * digits, dots and spaces. ValidateIpString requires that IPAddress.TryParse succeeds and that the
 * parsed address prints back exactly as the input. When IsSubnetMask is set, it also requires each
 * octet to be an allowed mask value, with the 255s first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Selsatia.Sollemex.CustomControls
{
    public class IpValidator
    {
        private readonly List<char> validChars;
        private readonly IList<byte> validOctets;

        public IpValidator()
        {
            validChars =
                new List<char> { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.', ' '};

            validOctets =
                new List<byte>
                {
                    255, 254, 252, 248, 240, 224, 192, 128, 0
                };

            IsSubnetMask = false;
        }

        public bool IsSubnetMask { get; set; }
        public bool ContainsInvalidCharacter(string stringToValidate)
        {
            return stringToValidate.Any(c => !validChars.Contains(c));
        }

        public bool ValidateIpString(string stringToValidate)
        {
            return IsValidIpAddress(stringToValidate) &&
                   (!IsSubnetMask || IsValidSubnetMask(stringToValidate));
        }

        private bool IsValidIpAddress(string stringToValidate)
        {
            IPAddress ipAddress;

            return IPAddress.TryParse(stringToValidate, out ipAddress) && ipAddress.ToString() == stringToValidate;
            
        }

        private bool IsValidSubnetMask(string stringToValidate)
        {
            bool isZeroOctetAppeared = false;

            // Byte.Parse is only reached after the address check above has passed, because
            // ValidateIpString combines the two checks with &&.
            var octets = stringToValidate.Split('.').Select(Byte.Parse);


            foreach (var octet in octets)
            {
                if (!validOctets.Contains(octet))
                {
                    return false;
                }

                if (isZeroOctetAppeared && octet != 0)
                {
                    return false;
                }

                if (octet != 255)
                {
                    isZeroOctetAppeared = true;
                }
            }

            return true;
        }
    }
}
