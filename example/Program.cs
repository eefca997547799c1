using System;
using UnityEngine;

namespace Priralio.VBook.Player
{
    /// <summary>
    /// The start: does the host's part, building and activating the VBook scene, then runs one
    /// typed command a line until the application quits or the input ends.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            var scene = new VBookPlayerScene();
            Console.WriteLine("VBook player. Type: Component Method [argument], e.g. FileBrowserStateHandler OpenFileBrowser");
            Console.WriteLine(scene.Screen());
            string line;
            while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    Console.WriteLine(scene.Execute(line));
                }
            }
            if (!Engine.HasQuit)
            {
                Application.Quit();
            }
        }
    }
}
