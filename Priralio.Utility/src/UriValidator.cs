using System;

namespace Priralio.Utility
{
    public class UriValidator
    {
        public static bool IsUrlValid(string url)
        {
            // A null or empty address is rejected before Uri is built, since the Uri constructor
            // throws on them.
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }

            try
            {
                // Attempt to create a valid Uri
                return new Uri(url).IsAbsoluteUri;
            }
            catch (UriFormatException)
            {
                // Return false if the format is invalid
                return false;
            }
        }
    }
}
