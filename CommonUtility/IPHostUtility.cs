using System;
using System.Net;

namespace CommonUtility
{
    /// <summary>
    /// Utility that checks IP addresses and host names
    /// </summary>
    public class IPHostUtility
    {
        private IPHostUtility() { }


        /// <summary>
        /// Any of these characters anywhere rejects a host name outright.
        /// </summary>
        static char[] m_arrInvalidChar =
        {
            ' ', '`', '~', '!', '@', '#', '$', '^', '&', '*',
            '(', ')', ';', '=', '+', '[', ']', '{', '}', '\\',
            '|', ';', '\'', '"', ',', '<', '>', '/', '?', '%'
        };


        /// <summary>
        /// Checks whether the host name is valid
        /// </summary>
        /// <param name="strHostName">the host name to check</param>
        /// <returns>0 : valid | -1 not reliable</returns>
        public static int IsValidHostName(string strHostName)
        {
            int nReturn = 0;

            if (strHostName == null || strHostName.Length == 0) 
            {
                nReturn = -1;
            }
            else 
            {
                // Every character is checked before the dot rules run.
                int nPosInvalid = strHostName.IndexOfAny(m_arrInvalidChar);
                
                if (nPosInvalid == -1) 
                {
                    int nPosDot = strHostName.IndexOf('.');

                    // A leading dot is rejected.
                    if (nPosDot == 0) 
                    {
                        nReturn = -1;
                    }
                    else if (nPosDot != -1) 
                    {
                        // Loops over the character count but indexes the split parts.
                        for (int i = 0; i < strHostName.Length; i++) 
                        {
                            char[] seps = {'.'};
                            // With "a.b" the Split gives 2 parts while the loop runs to 3.
                            string [] strArr = strHostName.Split(seps);
 
                            try 
                            {
                                // A part that parses as an unsigned 64-bit number rejects the
                                // name, so "host.1" returns -1.
                                Convert.ToUInt64(strArr[i]);
                                nReturn = -1;
                                return nReturn;
                            }
                            catch (Exception) 
                            {
                                // A part that fails to parse is skipped and the loop moves to the
                                // next index.
                                continue;
                            }
                        }
                    
                        nReturn = 0;    // HostIP check complete
                    }
                    else 
                    {
                        try 
                        {
                            // A name with no dot that is all digits, such as "12345", is rejected.
                            Convert.ToUInt64(strHostName);
                            nReturn = -1;     //$HostIP check complete
                        }
                        catch (Exception) 
                        {
                            nReturn = 0;
                        }
                    }
                }
                else 
                {
                    nReturn = -1;
                }
            }

            return nReturn;
        }


        /// <summary>
        /// Checks whether the IP address is valid
        /// </summary>
        /// <param name="strIP">the IP address to check</param>
        /// <returns>0 : valid | -1 not reliable</returns>
        public static int IsValidIP(string strIP)
        {
            int nReturn = 0;
            string [] strArr = null;

            if (strIP == null || strIP.Length == 0) 
            {
                nReturn = -1;
            }
            else 
            {
                try 
                {	                
                    char [] seps = {'.'};
                    strArr = strIP.Split(seps);
 
                    // Requiring exactly four dot-separated parts stops IPAddress.Parse from taking
                    // short forms such as "10.1" or IPv6 text.
                    if (strArr != null && strArr.Length == 4) 
                    {       
                        // IPAddress.Parse throws on bad input, and the catch turns that into -1.
                        IPAddress ipadd = IPAddress.Parse(strIP);
                    }
                    else 
                    {
                        nReturn = -1;
                        return nReturn;
                    }
                }
                catch(Exception) 
                {
                    return -1;
                }
                nReturn = 0;
            }

            return nReturn;
        }


        /// <summary>
        /// Checks whether the IP address or host name is valid
        /// </summary>
        /// <param name="strIPorHost">the IP address or host name to check</param>
        /// <returns>0 : valid | -1 not reliable</returns>
        public static int IsValidIPorHostName(string strIPorHost)
        {
            int nReturn = 0;

            if (strIPorHost == null || strIPorHost.Length == 0)
            {
                nReturn = -1;
            }
            else if (IsValidIP(strIPorHost) == -1)
            {
                nReturn = IsValidHostName(strIPorHost);
            }
            else
            {
                nReturn = 0;
            }

            return nReturn;
        }
        

        /// <summary>
        /// Get Valid IP address.
        /// </summary>
        /// <param name="strIP">IP</param>
        /// <returns>0 : fail | 1 : success</returns>
		public static int IsValidIP2(string strIP)
		{
			int nReturn = 0;

            string unspecifiedIP = "0.0.0.0";
            string broadcastIP = "255.255.255.255";
            string multicastIP = "224.0.0.0";
            string loopbackIP = "127.0.0.1";

            string periodStr = ".";
            string chkStr = " ";

            string checkIP = strIP;
            // Only spaces are trimmed; a null argument throws here, since it is not checked.
            checkIP = checkIP.Trim(chkStr.ToCharArray());

            //Split the IP
            string[] temp = checkIP.Split(periodStr.ToCharArray());

            //Check the split IP -- should contain 4 octets
			int splitVal = temp.Length;
			if (splitVal != 4)
			{
                nReturn = 0;
            }
            else
            {
            //Now check each octet, make sure it is a number
			//and it is not unspecified and it is not broadcast

				for (int j = 0; j < splitVal; j++)
				{
					string octet = temp[j];
                
                    int octetLen = octet.Length;
                    // Each part must have 1 to 3 characters, all digits, and be at most 255.
                    if (octetLen > 3 || octetLen < 1)
                    {
                        nReturn = 0;
                        return nReturn;
                    }

                    for( int k = 0; k < octetLen; k++)
                    {
					    // Char.IsDigit accepts Unicode decimal digits, not only 0 to 9.
					    if (!Char.IsDigit(octet, k) )
					    {
                            nReturn = 0;
                            return nReturn;
                        }
                    }
                    int octetValue;
                    if (int.TryParse(octet, out octetValue) && octetValue > 255)
                    {
                        nReturn = 0;
                        return nReturn;
                    }
				}

                if (string.Compare(checkIP, unspecifiedIP) == 0 ||
                    string.Compare(checkIP, broadcastIP) == 0 ||
                    string.Compare(checkIP, multicastIP) == 0 ||
                    string.Compare(checkIP, loopbackIP) == 0 )
                {
                    nReturn = 0;
                }
                else
                {
                    nReturn = 1;
                }
            }

            return nReturn;
        }
    }
}
