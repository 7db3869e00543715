/*
 * Task mode strings that are compared by value; Succeeded is stored as "Passed".
 */
using System.Windows.Forms;

namespace Alvovio.Wizards.CommonPages {
    public class OperationMode {
        public const string Set = "Set";
        public const string Started = "Started";
        public const string Failed = "Failed";
        public const string Succeeded = "Passed";
    }
}
