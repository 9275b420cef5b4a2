using System.Security.Principal;

namespace WexInstaller.Core
{
    /// <summary>
    /// Used as a base class for IniTemplate reading.
    /// </summary>
    public class IniTemplateStatic
    {
        /// <summary>
        /// Assigns the line as read from the template file.
        /// </summary>
        /// <param name="input">The line read from the template file.</param>
        public IniTemplateStatic(string input)
        {
            // Holds the template line exactly as read; derived classes reach it through the
            // protected field, other callers through LineAsRead.
            this.line_as_read = input;
        }
        protected string line_as_read;

        /// <summary>
        /// Retrieves the line read from the template file by the instance at instantiation.
        /// </summary>
        public string LineAsRead
        {
            get { return this.line_as_read; }
        }
    }
}
