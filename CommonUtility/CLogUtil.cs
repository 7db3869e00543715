using System;
using System.Text;
using System.Runtime.InteropServices; 

using System.Net;
using Microsoft.Win32;
using System.Data;

namespace CommonUtility
{
    public enum LogContextType :int
    {
        Host_Date_Time = 0
    };

    public class CLogUtil : IDisposable 
    {
        /////////////////////////////////////////////////
        //Constructor
        /////////////////////////////////////////////////
        public CLogUtil()
        {

        }

        /////////////////////////////////////////////////
        // Function           :	CreateLogContext 
        // Parameters         :	cxtType is the log context type, refer to
        //                      logcontext type for the list. 
        // Returns            :	context name  generated
        //
        // Description        :	Used to generate a context name to be used in context
        //                      logging. Current implementation supports Date/time and
        //                      machine name (IP address) based context names.
        /////////////////////////////////////////////////
        public static String CreateLogContext(int cxtType)
        {
            // Only Host_Date_Time is handled; any other value returns null, so callers must check
            // the result.
            switch (cxtType)
            {
                case (int)LogContextType.Host_Date_Time: return CreatehostDatetimeContext();
                default: break;
            }
            return null;
        }

        
        /////////////////////////////////////////////////
        // Function           :	EncodeSensitiveInformation
        // Parameters IN      :   pStrSensitiveInformation: entire string
        // Parameters IN      :   pStrSensitiveTags: an array with strings. Each string
        //                         consitas of a tag, which will mask the text inside the 
        //                         or pair. Eg: if "username is <password>secret</password><chappassword>12345</chappassword>" is
        //                         the string then following tags will clear the sensitive
        //                         information.
        // Returns            :	string with sensitive information cleared
        //
        // Description        :	This will clear all the sensitive information. 
        //                      This is not robust and will break if parameters are passed as
        //                      attributes instead of elements.
        /////////////////////////////////////////////////
        public static String EncodeSensitiveInformation(String pStrSensitiveInformation, String[] pStrSensitiveTags)
        {
            // Masks the text between <tag> and </tag for each tag, replacing it with ***; other
            // text is left untouched.
            String strReturnValue = null;
            String startTag, endTag;
            int startCurPos, endCurPos, strLength,tagLength;
            String strReplaceWith = null;
            String strToBeReplace = null;
            String strContent = null;

            strReturnValue = pStrSensitiveInformation;
            //loop through each fatal tag to mask
            foreach( String tag in pStrSensitiveTags){
                startCurPos =0;
                strLength = strReturnValue.Length;
                endCurPos=0;
                // The end tag deliberately omits the closing '>' so it matches whatever follows
                // the tag name.
                startTag = String.Format( "<{0}>", tag);
                endTag = String.Format("</{0}", tag );
                tagLength = startTag.Length;
                
                //now search for each instance
                // while valid cursor positions and still valid end
                while ( startCurPos <= strLength && endCurPos > -1) {
                    endCurPos = strReturnValue.IndexOf(startTag,startCurPos, strLength - startCurPos);
                    if ( endCurPos != -1 )
                    {
                        // The end tag is searched after the start tag.
                        int middlePos = strReturnValue.IndexOf(endTag,endCurPos + tagLength, strLength - endCurPos - tagLength);
                        if( middlePos != -1 )
                        {
                            strContent = strReturnValue.Substring(endCurPos + tagLength, middlePos - endCurPos - tagLength);
                            strToBeReplace = String.Format("{0}{1}{2}", startTag, strContent, endTag);
                            strReplaceWith = String.Format("{0}***{1}",startTag, endTag);
		                    // Replace masks every identical occurrence of that exact tagged
		                    // content; the search goes on after it for pairs with other content.
		                    strReturnValue = strReturnValue.Replace(strToBeReplace, strReplaceWith);
                            strLength = strReturnValue.Length;
                            startCurPos = endCurPos + strReplaceWith.Length;
                        }
                        else
                            endCurPos = -1;
                    }
                }
            }
            return strReturnValue;
        }

        /////////////////////////////////////////////////
        // Function           :	DumpRepositoryForDiag 
        // Parameters         :	dsDataSet  the data set to be dumped, will dump to the log destination directory.
        //                      file name will be generated aotumatically. 
        // Returns            :	void 
        //
        // Description        : 	Will write the data set to an xml file in the log directory.
        //                      Logging needs to be enabled and debug level should be at least 5
        /////////////////////////////////////////////////
        public static void DumpRepositoryForDiag(DataSet dsDataSet)
        {
            // A null file name makes the overload build a name from the data set name and the
            // current ticks.
            DumpRepositoryForDiag( dsDataSet, null);
        }

        /////////////////////////////////////////////////
        // Function           :	DumpRepositoryForDiag 
        // Parameters         :	dsDataSet : the data set to be dumped, will dump to the log destination directory.
        //                      filename file name to which teh data will be dumped. 
        // Returns            :	void 
        //
        // Description        : 	Will write the data set to an xml file in the log directory.
        //                      Logging needs to be enabled and debug level should be at least 5
        /////////////////////////////////////////////////
        public static void DumpRepositoryForDiag(DataSet dsDataSet, String strFileName)
        {
            String strLogdir ;
            RegistryKey rkLog, rkMachine ; 
            Object objValue2, objValue1;
            objValue2=null;
            objValue1=null;
            // Reads the local machine hive.
            rkMachine = Registry.LocalMachine;
            if (rkMachine != null)
            {
                rkLog = rkMachine.OpenSubKey("SOFTWARE\\Gardetec\\Volume Manager 5.5\\CCF\\Log\\Default", false);
                if (rkLog != null)
                {
                    objValue1 = rkLog.GetValue("LogDirectory");
                    objValue2 = rkLog.GetValue("DebugLevel");
                    rkLog.Close();
                }
            }
            int debugLvl = 0;
            if (objValue2 != null)
            {
                debugLvl = Convert.ToInt32(objValue2);
            }
            strLogdir = null;
            // Nothing is written unless the registry gives both a log directory and a debug level
            // of at least 5; otherwise the call silently does nothing.
            if ( debugLvl >= 5  && objValue1 != null )
                strLogdir = (String) objValue1;

            if (strLogdir != null&& dsDataSet != null)
            {
                String strFullPathName = null;
                if (strFileName != null)
                {
                    strFullPathName = String.Format("{0}\\{1}", strLogdir, strFileName);
                }
                else
                {
                    DateTime tmNow = System.DateTime.Now;
                    // Ticks keep repeated dumps of the same data set apart, e.g.
                    // "Repo_638000000000000000.xml".
                    strFullPathName = String.Format("{0}\\{1}_{2}.xml", strLogdir, dsDataSet.DataSetName, tmNow.Ticks);
                }
                dsDataSet.WriteXml(strFullPathName);
            }
        }


        /////////////////////////////////////////////////
        // Function           :	CreatehostDatetimeContext 
        // Parameters         :	void 
        // Returns            :	String - context name as machine name date time 
        //
        // Description        :	This routine will create a context based on
        //                      the machinename and date time. 
        /////////////////////////////////////////////////
        private static String CreatehostDatetimeContext()
        {
            StringBuilder cxtName = null;
            // The context starts with the first local address, which may be IPv6 and then contains
            // ':' that the replacements below turn into '_'.
            IPHostEntry ipHost = Dns.GetHostEntry(Dns.GetHostName());
            // use localhost as the context name
            cxtName = new StringBuilder(ipHost.AddressList[0].ToString());
            cxtName.Append("_");
            DateTime tmNow = System.DateTime.Now;
            // The date text depends on the current culture, so the separators replaced below cover
            // the common '/', ':' and ' ' only.
            cxtName.Append(tmNow.ToString());
            // caution: once we have : in the filename then, the browser opens FTP dir on click
            cxtName.Replace('/', '_');
            cxtName.Replace(':', '_');
            cxtName.Replace(' ', '_');
            return cxtName.ToString();
        }

        #region IDisposable Members

        private void free_all_resources_()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) free_all_resources_();
        }

        public void Dispose()
        {
            Dispose(true/*disposing*/);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
