using System.Text.RegularExpressions;

namespace AlraRel.Tools.Validators
{
    public static class EmailValidator
    {
        // część lokalna @ domena z co najmniej jedną kropką; bez spacji i drugiego @.
        static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$");

        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrEmpty(email) && EmailRegex.IsMatch(email.Trim());
        }
    }
}
