/*
 * Holds a single static method whose body is empty, so calling it does nothing.
 */
using UnityEngine;

namespace RenriLia.Debug
{

    public static class ScreenshotLogingSystem
    {
        public static void MakeScreenShot()
        {
        }

    }

}
