// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade, written from
// this project's callers; it is not the game.

using System;
using System.Collections.Generic;

namespace TaleWorlds.ObjectSystem
{
    /// <summary>
    /// Hands out the game's objects by type and id. As if the game data held every id asked for,
    /// an object is made on the first ask and the same one is returned afterwards.
    /// </summary>
    public class MBObjectManager
    {
        private readonly Dictionary<Type, Dictionary<string, MBObjectBase>> _objects = new Dictionary<Type, Dictionary<string, MBObjectBase>>();

        /// <summary>
        /// A null id throws ArgumentNullException, as no object has it.
        /// </summary>
        public T GetObject<T>(string objectName) where T : MBObjectBase, new()
        {
            lock (_objects)
            {
                Dictionary<string, MBObjectBase> ofType;
                if (!_objects.TryGetValue(typeof(T), out ofType))
                {
                    ofType = new Dictionary<string, MBObjectBase>();
                    _objects.Add(typeof(T), ofType);
                }

                MBObjectBase found;
                if (!ofType.TryGetValue(objectName, out found))
                {
                    found = new T { StringId = objectName };
                    ofType.Add(objectName, found);
                }
                return (T)found;
            }
        }
    }
}
