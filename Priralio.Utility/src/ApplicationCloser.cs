/*
 * Exposes a public method that quits the running player application.
 */
using UnityEngine;

namespace Priralio.Utility
{
    public class ApplicationCloser : MonoBehaviour
    {
        public void CloseApplication()
        {
            Application.Quit();
        }
    }
}
