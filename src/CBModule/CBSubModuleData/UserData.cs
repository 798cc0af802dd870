/*
 * Models launcher data for XML reading: a game type plus separate singleplayer and multiplayer
 * lists of module ids, each with a selected flag.
 */
using System.Collections.Generic;

namespace CrusaderBlade.CBModule.CBSubModuleData
{
    public class UserData
    {
        public GameType GameType { get; set; }
        public UserGameTypeData SingleplayerData { get; set; }
        public UserGameTypeData MultiplayerData { get; set; }

        /// <summary>
        /// XmlSerializer builds objects through parameterless constructors, so values missing from
        /// the file keep these defaults.
        /// </summary>
        public UserData()
        {
            GameType = GameType.Singleplayer;
            SingleplayerData = new UserGameTypeData();
            MultiplayerData = new UserGameTypeData();
        }

        /// <summary>
        /// Returns the first entry with that id in the chosen list, or null when none matches.
        /// </summary>
        public UserModData GetUserModData(bool isMultiplayer, string id) => (isMultiplayer ? MultiplayerData : SingleplayerData).ModDatas.Find(x => x.Id == id);
    }

    public enum GameType
    {
        Singleplayer,
        Multiplayer
    }

    public class UserGameTypeData
    {
        public List<UserModData> ModDatas { get; set; }

        public UserGameTypeData()
        {
            ModDatas = new List<UserModData>();
        }
    }

    public class UserModData
    {
        public string Id { get; set; }
        public bool IsSelected { get; set; }

        public UserModData()
        {
        }

        public UserModData(string id, bool isSelected)
        {
            Id = id;
            IsSelected = isSelected;
        }
    }
}
