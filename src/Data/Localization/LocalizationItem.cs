/*
 * One localization entry; TextArea shows the value as a multi-line Inspector box.
 */
using System;
using UnityEngine;

namespace RenriLia.Data.Localization 
{
    [Serializable]
    public class LocalizationItem
    {
        public string key;
        [TextArea(1, 10)]
        public string value;
    }
}
