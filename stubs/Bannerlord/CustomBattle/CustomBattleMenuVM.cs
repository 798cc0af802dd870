// Stand-in for the tactical game (Bannerlord)'s assembly TaleWorlds.MountAndBlade.CustomBattle,
// written from this project's callers; it is not the game.

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TaleWorlds.Library;

namespace TaleWorlds.MountAndBlade.CustomBattle
{
    /// <summary>
    /// The custom battle menu, offering the given battle and siege maps.
    /// </summary>
    public class CustomBattleMenuVM : ViewModel
    {
        public CustomBattleMenuVM(List<string> battleMapIds, List<string> siegeMapIds)
        {
            MapSelectionGroup = new MapSelectionGroupVM(battleMapIds, siegeMapIds);
        }

        public MapSelectionGroupVM MapSelectionGroup { get; }

        public bool IsActive { get; private set; }

        /// <summary>
        /// Patched by the module (a postfix), so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetActiveState(bool isActive)
        {
            IsActive = isActive;
        }

        /// <summary>
        /// The menu's start button. Patched by the module, so it must not be inlined.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteStart()
        {
        }
    }

    /// <summary>
    /// The menu's map lists, kept in the private auto-properties _battleMaps and _siegeMaps
    /// that the module reads through their backing fields.
    /// </summary>
    public class MapSelectionGroupVM : ViewModel
    {
        public MapSelectionGroupVM(List<string> battleMapIds, List<string> siegeMapIds)
        {
            _battleMaps = ToItems(battleMapIds);
            _siegeMaps = ToItems(siegeMapIds);
        }

        private List<CustomBattle.SelectionItem.MapItemVM> _battleMaps { get; set; }

        private List<CustomBattle.SelectionItem.MapItemVM> _siegeMaps { get; set; }

        private static List<CustomBattle.SelectionItem.MapItemVM> ToItems(List<string> mapIds)
        {
            List<CustomBattle.SelectionItem.MapItemVM> items = new List<CustomBattle.SelectionItem.MapItemVM>();
            foreach (string mapId in mapIds)
            {
                items.Add(new CustomBattle.SelectionItem.MapItemVM(mapId));
            }
            return items;
        }
    }

    /// <summary>
    /// Holds the selection item types of the custom battle menu.
    /// </summary>
    public class CustomBattle
    {
        public class SelectionItem
        {
            public class MapItemVM : ViewModel
            {
                public MapItemVM(string mapId)
                {
                    MapId = mapId;
                }

                public string MapId { get; }
            }
        }
    }
}
