// Scene 0 (splash): the preloader and the managers that live for the whole run.
using UnityEngine;
using static SceneKit;

static partial class Scenes
{
    public static void Splash()
    {
        Add<PreloadSceneManager>(Obj("PreloadSceneManager")).waitTimeBeforeLoad = 2;
        Add<AccountManager>(Obj("AccountManager"));
        Add<AchievementsManager>(Obj("AchievementsManager"));
        var sfx = Add<SFXManager>(Obj("SFXManager"));
        sfx.MusicAudioSource = Add<AudioSource>(Obj("MusicAudioSource", sfx.transform));
        sfx.SoundsAudioSource = Add<AudioSource>(Obj("SoundsAudioSource", sfx.transform));
        Add<FacebookManager>(Obj("FacebookManager"));
        Add<StoreManager>(Obj("StoreManager"));
        // The sync manager keeps no object of its own alive: it stands on the social object, which does.
        var social = Obj("SocialDataManager");
        Add<SocialDataManager>(social);
        Add<AWSCognitoSyncManager>(social);
    }
}
