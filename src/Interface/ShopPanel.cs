/*
 * Base shop panel that holds a CoinsManager reference and declares two virtual hooks, neither of
 * which has a working body here.
 */
namespace RenriLia.Interface {
    using RenriLia.Services;
    using System;
    using UnityEngine;

    public class ShopPanel : MonoBehaviour {
        public CoinsManager coinsManager;

        /// <summary>
        /// Both methods throw if called, so each subclass must override them.
        /// </summary>
        public virtual void CheckInteractable() {
            throw new NotImplementedException("Вызван не реализованный метод базового класса панели!");
        }

        public virtual void UpdateCounters() {
            throw new NotImplementedException("Вызван не реализованный метод базового класса панели!");
        }
    }
}
