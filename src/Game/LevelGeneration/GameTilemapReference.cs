/*
 * Pairs a Tilemap with its TilemapLayer and a tripleSize flag; Serializable lets Unity store it in
 * inspector fields.
 */
using System;
using UnityEngine.Tilemaps;

namespace RenriLia.Game.LevelGeneration
{
    [Serializable]
    public struct GameTilemapReference
    {
        public TilemapLayer layer;
        public Tilemap tilemap;
        public bool tripleSize;
    }
}
