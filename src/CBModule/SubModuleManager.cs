/*
 * Builds the module argument string from the launcher's saved data under the user's Personal
 * folder. The constructor makes sure the config folder exists, reads LauncherData.xml into
 * UserData, and appends each selected singleplayer module id between _MODULES_ markers.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using CrusaderBlade.CBModule.CBSubModuleData;

namespace CrusaderBlade.CBModule
{
    class SubModuleManager
    {
        private readonly UserData SubModule;

        private const string _dataFolder = "\\Mount and Blade II Bannerlord\\Configs\\";
        private const string _fileName = "LauncherData.xml";
        private readonly string _filePath;

        public string subModuleString = "";

        internal SubModuleManager()
        {
            SubModule = new UserData();

            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            path += _dataFolder;

            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch
                {}
            }

            // A missing file leaves subModuleString empty, which Starter replaces with its default
            // list.
            _filePath = path + _fileName;

            if (!File.Exists(_filePath))
            {
                Log.WriteLogFile(_filePath + " not found", "");
                return;
            }

            subModuleString = "/singleplayer _MODULES_*";

            XmlSerializer xml = new XmlSerializer(typeof(UserData));
            try
            {
                using (XmlReader reader = XmlReader.Create(_filePath))
                {
                    // On a read or parse error the string is left empty, as for a missing file.
                    SubModule = (UserData) xml.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                Log.WriteLogFile(_filePath + " could not be read: " + e.Message, "");
                subModuleString = "";
                return;
            }

            // Only singleplayer entries are used whatever GameType says, and the CrusaderBlade
            // entry is skipped. Selecting Native and Sandbox gives "/singleplayer
            // _MODULES_*Native*Sandbox*_MODULES_"; selecting nothing gives "/singleplayer
            // _MODULES_*_MODULES_", which is not empty, so Starter's default is not used.
            foreach (var item in SubModule.SingleplayerData.ModDatas)
            {
                if (item.IsSelected && item.Id != "CrusaderBlade")
                {
                    subModuleString += item.Id + "*";
                }
            }

            subModuleString += "_MODULES_";
        }
    }
}
