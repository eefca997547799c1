/*
 * Checks a file name's extension against a list and ignores case. Entries need the leading dot:
 * "scene.JPG" matches ".jpg", but it does not match "jpg".
 */
using System;
using System.IO;

namespace Priralio.VBook
{
    public class FileFormatValidator
    {
        public static bool IsFileFormat(string fileName, string[] fileFormats)
        {
            string fileExtension = Path.GetExtension(fileName);
            for (int i = 0; i < fileFormats.Length; i++)
            {
                if (String.Equals(fileExtension, fileFormats[i], StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
