/*
 * Picks the web or app flavour of the entry starter, reloader and login task from
 * AssetDB.readMode, so callers never test the read mode themselves.
 */
using pure.assetdb;
using pure.utils.json;

namespace game.entry {
    public static class EntryFactory {
        public static IEntryStart GetStarter() {
            // Local_Web and WebHttp modes get the web implementations, and every other mode gets the app ones.
            if(AssetDB.readMode == AssetReadMode.Local_Web || AssetDB.readMode == AssetReadMode.WebHttp)
                return new WebEntryStarter();
            return new AppEntryStarter();
        }

        /// <summary>
        /// vd is passed by read-only reference into either reloader, and args is handed over
        /// unchanged.
        /// </summary>
        public static IEntryReloader GetReloader(in VersionData vd, JsonNode args) {
            if(AssetDB.readMode == AssetReadMode.Local_Web || AssetDB.readMode == AssetReadMode.WebHttp)
                return new WebEntryReloader(in vd, args);
            return new AppEntryReloader(in vd, args);
        }

        /// <summary>
        /// GameLogin.Start calls this and asks the returned source for a task one indent deeper.
        /// </summary>
        internal static IEntryLoginTaskSource GetLoginTask() {
            if(AssetDB.readMode == AssetReadMode.Local_Web || AssetDB.readMode == AssetReadMode.WebHttp)
                return new LoginStep_Web();
            return new LoginStep_App();
        }
    }
}
