/*
 * Reads a whole file into a byte array by copying it through a memory stream in 4096-byte chunks.
 * On any exception it logs only the file name and returns null, so callers must check for null.
 */
using System;
using System.IO;
using UnityEngine;

namespace Priralio.VBook
{
    public class FileReader
    {
        private static byte[] ReadStream(Stream input)
        {
            byte[] buffer = new byte[4096];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                // Read returns 0 only at the end of the stream, which ends the loop; a short read
                // copies only the bytes actually read.
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        public static byte[] GetBytesFromFile(string filePath)
        {
            try
            {
                using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    return ReadStream(fileStream);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError($"Error reading {Path.GetFileName(filePath)}: {ex.Message}");
            }
            return null;
        }
    }
}
