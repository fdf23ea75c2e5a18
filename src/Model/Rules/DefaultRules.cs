/*
 * Seeds a main view model with four starter rules and two source folders. Each rule matches one
 * FileKind through a CBFileKindCondition, and its CBFileAction targets the matching special folder
 * of the current user. Each rule also carries a ShortcutAction built from the rule itself, and
 * none of the rules is marked as free. The rules and sources go into the view model's collections,
 * and then each rule is also registered in VMContainer.
 */
using System;
using pccleaner.Model.Enums;
using pccleaner.ViewModel.ViewModels;
using pccleaner.ViewModel.ViewModels.Rules;
using pccleaner.ViewModel.ViewModels.Rules.Actions;
using pccleaner.ViewModel.ViewModels.Rules.Conditions;

using pccleaner.ViewModel.ViewModels.Sources;
using pccleaner.Helper;

using Environment = System.Environment;
using AbDefault;

namespace pccleaner.Model.Rules
{
    public class DefaultRules
    {
        /// <summary>
        /// Calling this twice adds the rules and sources twice, because nothing here checks what
        /// the collections already hold.
        /// </summary>
        public static void CreateDefaultLanvenexRules(MainWindowViewModel mainViewModel)
        {
            //pictures
            var pictures = new RuleViewModel();
            // The name is looked up by translation key once, at creation, so it keeps the text of
            // the language that is active when this runs.
            pictures.Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Pictures");
            pictures.Icon = IconType.Image;
            pictures.FreeRule = false;
            var conditionpictures = new CBFileKindCondition(FileKind.Image, false, true);
            pictures.Conditions.Add(conditionpictures);
            // ActionString holds the resolved path of the user's Pictures folder as it is when
            // this runs.
            var actionpictures = new CBFileAction {ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures)};
            pictures.Actions.Add(actionpictures);
            // The shortcut action takes the rule it belongs to, so it can only be built once the
            // rule object exists.
            pictures.Actions.Add(new ShortcutAction(pictures));

            //Music
            var music = new RuleViewModel();
            music.FreeRule = false;
            music.Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Audios");
            music.Icon = IconType.Music;
            var conditiononmusic = new CBFileKindCondition(FileKind.Audio, false, true);
            music.Conditions.Add(conditiononmusic);
            var actionmusic = new CBFileAction {ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic)};
            music.Actions.Add(actionmusic);
            music.Actions.Add(new ShortcutAction(music));

            // Videos
            var videos = new RuleViewModel();
            videos.FreeRule = false;
            videos.Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Videos");
            videos.Icon = IconType.Video;
            var conditionvideo = new CBFileKindCondition(FileKind.Video, false, true);
            videos.Conditions.Add(conditionvideo);
            var actionvideo = new CBFileAction() {ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos)};
            videos.Actions.Add(actionvideo);
            videos.Actions.Add(new ShortcutAction(videos));

            // Documents
            var doc = new RuleViewModel();
            doc.FreeRule = false;
            doc.Name = AbstractApplication.Language.GetTranslation("pccleaner.DocumentTypes.Documents");
            doc.Icon = IconType.Document;
            var conditiondoc = new CBFileKindCondition(FileKind.Document, false, true);
            doc.Conditions.Add(conditiondoc);
            var actiondoc = new CBFileAction() { ActionString = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) };
            doc.Actions.Add(actiondoc);
            doc.Actions.Add(new ShortcutAction(doc));



            // The rules appear in the collection in this order: pictures, music, videos,
            // documents.
            mainViewModel.Rules.Add(pictures);
            mainViewModel.Rules.Add(music);
            mainViewModel.Rules.Add(videos);
            mainViewModel.Rules.Add(doc);


            // Standard folders
            //Desktop
            var desktopSource = new FolderViewModel();
            desktopSource.Path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var downloadSource = new FolderViewModel();
            // Environment.SpecialFolder has no entry for the download folder, so its path comes
            // from FileHelper.
            downloadSource.Path = FileHelper.GetDownloadFolderPath();

            mainViewModel.Sources.Add(desktopSource);
            mainViewModel.Sources.Add(downloadSource);
            // Only the four rules are registered here, after they are in mainViewModel.Rules; the
            // two sources are not registered.
            VMContainer.Add(pictures);
            VMContainer.Add(music);
            VMContainer.Add(videos);
            VMContainer.Add(doc);
        }
    }
}
