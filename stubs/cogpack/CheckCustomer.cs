// Stand-in for the host suite's licence check (cogpack.CheckCustomer), which can't be had. As a
// licence-server stand-in it always refuses: no licence is ever valid here.
namespace cogpack
{
    public class CheckCustomer
    {
        public bool ValidLicence { get { return false; } }
        public string Licence { get { return "No valid licence."; } }

        public CheckCustomer(string lizenzDatei)
        {
        }

        public CheckCustomer(string benutzerOrdner, string systemOrdner)
        {
        }
    }
}
