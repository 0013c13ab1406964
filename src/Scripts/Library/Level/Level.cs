using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Talvolor
{
    public class Level
    {
        #region OnLoadLevelComplete
        /// <summary>
        /// Wait for OnLoadLevel to Complete. Used with Action to call methods after the level has loaded.
        /// </summary>
        /// <returns>The load level complete.</returns>
        /// <param name="onLoadLevelFunc">Action.</param>
        public static IEnumerator OnLoadLevelComplete(OnLoadLevelFunction onLoadLevelFunc)
        {
            while (Application.isLoadingLevel) yield return null;
            // Runs once Application.isLoadingLevel is false, which is immediately on start when no
            // load is in progress.
            onLoadLevelFunc();
        }
        public delegate void OnLoadLevelFunction();
        #endregion
    }
}
