// Stand-in for the runtime file-browser component of the VBook scene, outside code that can't be
// had here. In the console, Open lists the folder at _startPath (the current folder when empty) and
// reads one line from standard input: a file name in that folder or a full path; an empty line
// cancels. The picked file's full path goes out through onFileSelected.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class FileBrowserWrapper : MonoBehaviour
{
    public string _startPath = string.Empty;
    public UnityEvent<string> onFileSelected = new UnityEvent<string>();

    public void Open()
    {
        string folder = string.IsNullOrEmpty(_startPath) ? Directory.GetCurrentDirectory() : _startPath;
        Console.WriteLine("Files in " + folder + ":");
        foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
        {
            Console.WriteLine("  " + Path.GetFileName(file));
        }
        Console.WriteLine("Pick a file (name or full path; an empty line cancels):");
        string line = Console.ReadLine()?.Trim();
        if (string.IsNullOrEmpty(line))
        {
            return;
        }
        string path = Path.GetFullPath(Path.Combine(folder, line));
        if (!File.Exists(path))
        {
            Console.WriteLine("No such file: " + path);
            return;
        }
        onFileSelected.Invoke(path);
    }

    /// <summary>
    /// Nothing stays open in the console.
    /// </summary>
    public void ForceClose()
    {
    }
}
