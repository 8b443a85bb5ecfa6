/*
 * Builds the shared props for one scene, chosen from the scene's index read as the game enum. Each
 * game's builder makes a root with a timeline via Root, then hangs child objects under it.
 * Components are set through scene.Add, which takes the field names and values as alternating
 * pairs. Rendered and Blank give objects mesh renderers holding shaderless materials named after
 * the parts they stand for. In the hub, one gaze button is wired to a door switch, a link and a
 * delayed activation made earlier in the same method.
 */
using BelraRex;
using BelraRex.UI;
using Chronos;
using Common.Game;
using Common.Scripts;
using Common.UI;
using Cyborg;
using Elralia.FX;
using Example.Host;
using LannoLor.Application.Pools;
using UnityEngine;
using VFX;

namespace Example.Scenes {

    /// <summary>
    /// The small shared components, each on objects of its own in the scene of the game that uses it, else in the hub
    /// (behind the player, out of the gaze's way); each group hangs under a root with a timeline on a global clock.
    /// </summary>
    public static class Props {

        /// <summary>
        /// Called once per scene; sceneIndex is that scene's build number, so the hub is 0.
        /// </summary>
        public static void Build ( Scene scene, int sceneIndex ) {
            // An index that matches no case builds nothing, and the scene gets no props.
            switch ( (SelravexGame)sceneIndex ) {
                case SelravexGame.BelraRex:
                    Hub( scene );
                    break;
                case SelravexGame.Cyborg:
                    Cyborg( scene );
                    break;
                case SelravexGame.ElraLia:
                    Elralia( scene );
                    break;
                case SelravexGame.PelveTor:
                    PelveTor( scene );
                    break;
            }
        }

        /// <summary>The loose effects, motion, lifetime and glue components, in the hub behind the player.</summary>
        private static void Hub ( Scene scene ) {
            // All hub props sit under this root at z = -4 and run on the "UI" clock, while the
            // other games' roots use "Level".
            var root = Root( scene, "Props", "UI", new Vector3( 0f, 0f, -4f ) );

            // Visual effects.
            var effects = scene.Object( "Effects", root, new Vector3( 0f, 1f, 0f ) ).transform;
            var sparks = scene.Object( "ScrollingSparks", effects );
            // The particle renderer gets its material directly, not through Rendered, because it
            // is a ParticleSystemRenderer rather than a MeshRenderer.
            scene.Add<ParticleSystemRenderer>( sparks ).material = Blank( "Sparks" );
            scene.Add<ScrollTexture>( sparks, "scrollSpeedU", 0.5f, "scrollSpeedV", 0f );
            scene.Add<ScrollUV>( Rendered( scene, "ScrollingPanel", effects, "Panel" ), "scrollSpeedU", 0f, "scrollSpeedV", 0.25f );
            scene.Add<FadeAlpha>( Rendered( scene, "FadingPanel", effects, "Glass" ), "fadeSpeed", 0.5f, "tintColor", new Color32( 255, 128, 0, 255 ) );
            scene.Add<RimPulse>( Rendered( scene, "RimOrb", effects, "Orb", "OrbScroll" ), "duration", 2f );
            scene.Add<HeadLight_FadePulse>( Rendered( scene, "HeadLight", effects, "Beam" ) );
            scene.Add<AtmosphereVolumePulse>( Rendered( scene, "Atmosphere", effects, "Volume" ), "minSize", 1f, "maxSize", 5f, "duration", 1f );
            scene.Add<AddLight>( scene.Object( "TrailLight", effects ), "baseBrightness", 2f, "amplitude", 1f );
            // The lightning draws with two line materials, passed as one array.
            scene.Add<LineDraw>( scene.Object( "Lightning", effects ), "lineMaterials", new[] { Blank( "BoltA" ), Blank( "BoltB" ) } );
            scene.Add<GridDraw>( Rendered( scene, "Grid", effects, "GridLines" ),
                "xSize", 4, "ySize", 3, "tintColor", new Color32( 0, 255, 255, 255 ), "vertexColorFadeOut", true, "fadeSpeed", 0.1f );
            scene.Add<DissolveEnemyMaterials>( Rendered( scene, "Wreck", effects, "Hull", "Trim" ), "dissolveSpeed", 0.5f );
            var depth = scene.Object( "DepthCamera", effects );
            scene.Add<Camera>( depth );
            // The depth effect shares its object with the camera added just before it.
            scene.Add<PostProcessDepthGrayscale>( depth, "cameraFarClipping", 80, "mat", Blank( "DepthGrayscale" ) );
            scene.Add<AnimateTiledTexture>( Rendered( scene, "Flipbook", effects, "Sheet" ), "columnsAndRows", new Vector2( 4f, 4f ), "playbackSpeed", 8f );
            var backdrop = scene.Object( "ScreenBackdrop", effects );
            Rendered( scene, "BackdropPanel", backdrop.transform, "BelraRexScreenBackground" );
            scene.Add<UIBatComputerBackground>( backdrop );

            // Motion helpers.
            var motion = scene.Object( "Motion", root, new Vector3( 0f, -1f, 0f ) ).transform;
            scene.Add<Rotator>( scene.Object( "Spinner", motion ), "yRotation", 90f );
            scene.Add<ObjectMover>( scene.Object( "Mover", motion ), "xMaxPosition", 1f, "yMaxPosition", 0f, "zMaxPosition", 0f, "speed", 1f );
            scene.Add<ObjectScaler>( scene.Object( "WindUp", motion ), "xMaxScale", 2f, "yMaxScale", 2f, "zMaxScale", 2f, "speed", 1f );
            // FindGameObjectWithTag returns null when nothing carries the tag, so the turret's
            // target would then be null.
            var eye = GameObject.FindGameObjectWithTag( "MainCamera" );
            scene.Add<RotateTowardsTarget>( scene.Object( "Turret", motion, new Vector3( 1f, 0f, 0f ) ), "targetObject", eye, "timeToTarget", 1f, "axis", 1 );
            scene.Add<FaceCamera>( scene.Object( "Sign", motion, new Vector3( -1f, 0f, 0f ) ) );
            scene.Add<UIConstantRotation>( scene.Object( "Dial", motion ), "eulerRotationSpeed", new Vector3( 0f, 0f, 1f ) );

            // Object lifetime.
            var lifetime = scene.Object( "Lifetime", root, new Vector3( 2f, 0f, 0f ) ).transform;
            scene.Add<ObjectSelfDestroyer>( scene.Object( "Debris", lifetime ), "delay", 3f );
            var burst = scene.Object( "Burst", lifetime );
            // MainModule is a struct, but its setters write straight to the particle system, so
            // the changes below take effect.
            var burstMain = scene.Add<ParticleSystem>( burst ).main;
            burstMain.loop = false;
            burstMain.duration = 1f;
            burstMain.startLifetime = 0.5f;
            scene.Add<ParticleDestroyer>( burst );
            var trail = scene.Object( "Trail", lifetime );
            scene.Add<ClearTrailRenderer>( trail, "trailRenderer", scene.Add<TrailRenderer>( trail ) );
            // Kept so the button below can call SetActive on it with a 2-second delay.
            var delay = scene.Add<DelaySetActive>( trail );
            var lamp = scene.Add<Light>( scene.Object( "Lamp", lifetime ) );
            // The lamp starts off and the beacon on, so the switcher's enable and disable lists
            // each have something to flip.
            lamp.enabled = false;
            var beacon = scene.Add<Light>( scene.Object( "Beacon", lifetime ) );
            scene.Add<enableComponent>( scene.Object( "Switcher", lifetime ),
                "enableComponents", new Behaviour[] { lamp }, "disableComponents", new Behaviour[] { beacon } );
            var revealer = scene.Object( "Revealer", lifetime );
            scene.Add<UIActivateObjectsOnAwake>( revealer,
                "objectsToActivateOnAwake", new[] { scene.Object( "Hidden", revealer.transform, default( Vector3 ), false ), null } );
            var followers = scene.Object( "Followers", lifetime );
            var follower = scene.Add<Rigidbody>( scene.Object( "Follower", followers.transform ) );
            // Gravity is off so the follower stays where it is placed instead of falling.
            follower.useGravity = false;
            scene.Add<TurnOffFollowers>( followers );

            // Designer glue: one gaze button wired, as a scene would, to the animator switch, the link and the delay.
            var glue = scene.Object( "Glue", root ).transform;
            var door = scene.Object( "Door", glue, new Vector3( -2f, 0f, 0f ) );
            scene.Add<Animator>( door );
            // The switch toggles the animator's "Open" bool on the door.
            var doorSwitch = scene.Add<AnimatorBoolSwitch>( door, "parameter", "Open" );
            var link = scene.Add<OpenURL>( scene.Object( "Link", glue ) );
            var button = App.Button( scene, "PropsButton", glue, Vector3.zero );
            // The listeners run in the order they were added: door toggle, then link, then the
            // delayed activation.
            button.onClick.AddListener( doorSwitch.ToggleAnimatorBool );
            button.onClick.AddListener( () => link.openURL( "https://example.com/credits" ) );
            button.onClick.AddListener( () => delay.SetActive( 2f ) );
        }

        /// <summary>A drone wreck that dissolves and arms that lag the head.</summary>
        private static void Cyborg ( Scene scene ) {
            var root = Root( scene, "CyborgProps", "Level", new Vector3( 0f, 0f, -4f ) );
            // The drone dissolves at speed 1, twice the hub wreck's 0.5.
            scene.Add<DissolveDrone>( Rendered( scene, "DissolvingDrone", root, "DroneDissolve" ), "dissolveSpeed", 1f );
            // The arms slerp toward the tagged main camera at speed 6.
            scene.Add<CyborgArmDelay>( scene.Object( "CyborgArms", root ),
                "objectToOrientTowards", GameObject.FindGameObjectWithTag( "MainCamera" ), "orientationSlerpSpeed", 6f );
        }

        /// <summary>A hit effect placed in its pool: it plays on enable and goes back to the pool when done.</summary>
        private static void Elralia ( Scene scene ) {
            var root = Root( scene, "ElraliaProps", "Level", new Vector3( 0f, 0f, -4f ) );
            var pool = scene.Object( "PropsFXPool", root );
            // The effect is a child of its pool object, and the same object is set as the pool's
            // prefab below.
            var fx = scene.Object( "PropsHitFX", pool.transform );
            var main = scene.Add<ParticleSystem>( fx ).main;
            // Not looping, with a 2-second duration, the effect ends on its own, so the pooled
            // component has a point at which to return it.
            main.loop = false;
            main.duration = 2f;
            main.startLifetime = 0.5f;
            scene.Add<PoolMember>( fx );
            scene.Add<PooledParticleFX>( fx );
            // The pool is added last, after the prefab object already has its particle system and
            // pool components.
            scene.Add<Pool>( pool, "prefab", fx );
        }

        /// <summary>An enemy body dissolving in as it spawns and one dissolving away as it dies.</summary>
        private static void PelveTor ( Scene scene ) {
            var root = Root( scene, "PelveTorProps", "Level", new Vector3( 0f, 0f, -4f ) );
            var emerging = scene.Object( "EmergingEnemy", root );
            // Each enemy body uses a skinned mesh renderer, and its material is set directly.
            scene.Add<SkinnedMeshRenderer>( emerging ).material = Blank( "EnemySpawn" );
            scene.Add<SpawnEnemy>( emerging );
            var dying = scene.Object( "DissolvingEnemy", root, new Vector3( 1f, 0f, 0f ) );
            scene.Add<SkinnedMeshRenderer>( dying ).material = Blank( "Enemy" );
            // The dying body keeps its own material, and the dissolve material is passed
            // separately as a field.
            scene.Add<DissolveEnemy>( dying, "dissolveMat", Blank( "EnemyDissolve" ) );
        }

        /// <summary>
        /// Every root is a top-level object, because its parent is null.
        /// </summary>
        private static Transform Root ( Scene scene, string name, string clock, Vector3 position ) {
            var root = scene.Object( name, null, position );
            // The timeline reads the named global clock, so everything under the root runs on that
            // clock.
            scene.Add<Timeline>( root, "globalClockKey", clock );
            return root.transform;
        }

        /// <summary>An object with a mesh renderer holding blank materials of these names.</summary>
        private static GameObject Rendered ( Scene scene, string name, Transform parent, params string[] materials ) {
            var go = scene.Object( name, parent );
            var blanks = new Material[materials.Length];
            // One blank material is made per name, in the order given. Passing no names leaves the
            // renderer with an empty array.
            for ( var i = 0; i < blanks.Length; i++ ) blanks[i] = Blank( materials[i] );
            // Setting sharedMaterials puts one material in each slot, in the same order as the
            // names.
            scene.Add<MeshRenderer>( go ).sharedMaterials = blanks;
            return go;
        }

        /// <summary>A blank material: the art is missing, its values are kept.</summary>
        private static Material Blank ( string name ) {
            // The cast selects the constructor that takes a Shader, since a bare null would be
            // ambiguous among Material's constructor overloads.
            return new Material( (Shader)null ) { name = name };
        }
    }
}
