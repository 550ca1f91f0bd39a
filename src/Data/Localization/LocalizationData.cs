/*
 * JSON root of one localization file: an array of key and text pairs.
 */
using System;

namespace RenriLia.Data.Localization 
{
    [Serializable]
    public class LocalizationData
    {
        public LocalizationItem[] items = null;
    }
}
