// Scene "tutorial": the tutorial player (TutorialManager, TutorialPlayerManager), the HUD (ring,
// texts, Skip), the inflator, the music and the obstacles: a trailkattay line, three swinging holes
// each followed by a kattay line, and thefinalkattay, one every 3 units up the track.
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    public static class TutorialScene
    {
        /// <summary>Stands in for a hole's animation: it swings across the track, in the middle once a second.</summary>
        public class Swing : MonoBehaviour
        {
            void Update()
            {
                transform.localPosition = new Vector3(2f * Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI), transform.localPosition.y, 0);
            }
        }

        public static void Setup()
        {
            GameObject player = Build.Go("tutorial player");
            player.AddComponent<SpriteRenderer>();
            player.AddComponent<TrailRenderer>();
            player.AddComponent<EdgeCollider2D>().size = new Vector2(0.2f, 0.2f);
            player.AddComponent<Rigidbody2D>();
            player.AddComponent<Animator>();
            Build.Add<ParticleSystem>("particles", player);
            var mover = player.AddComponent<TutorialPlayerManager>();
            mover.MaxSpeed = 3;
            mover.Acceleration = 12;
            mover.Deceleration = 12;

            var tm = player.AddComponent<TutorialManager>();
            tm.currentThemeData = Themes.Current;
            tm.par = Build.Add<ParticleSystem>("crash particles");
            tm.inflator = Build.Add<SpriteRenderer>("inflator").gameObject;
            tm.tutorialMusic = Build.Add<AudioSource>("tutorial music");
            tm.tutorialMusic.clip = new AudioClip("tutorial music");
            tm.tutorialMusic.loop = true;
            tm.tutorialMusic.Play();

            tm.tutHUD = Build.Go("tutorial hud");
            tm.tutHUD.AddComponent<CanvasGroup>();
            tm.circleSlider = Build.Add<Image>("ring", tm.tutHUD);
            tm.tutText = Build.Add<Text>("tutText", tm.tutHUD);
            tm.progressSteps = Build.Add<Text>("progressSteps", tm.tutHUD);
            tm.Skip_button = Build.Button("Skip", tm.tutHUD, tm.ExitTutorialOnDemand);

            // The obstacles and the rewind point ride 2 units ahead of the player until Start
            // moves the obstacles under the still obBase; a crash brings them back to that point.
            tm.obBase = Build.Go("obstacle base");
            tm.rewind_dest = Build.Go("rewind point", player);
            tm.rewind_dest.transform.localPosition = new Vector3(0, 2, 0);
            tm.Obstacles = Build.Go("obstacles", player, false);
            tm.Obstacles.transform.localPosition = new Vector3(0, 2, 0);
            Line("trailkattay", 0, tm.Obstacles);
            for (int i = 0; i < 3; i++)
            {
                GameObject hole = Line("hole", 3 * i + 1.5f, tm.Obstacles);
                hole.GetComponent<BoxCollider2D>().size = new Vector2(1, 0.2f);
                hole.AddComponent<Swing>();
                Line("kattay", 3 * i + 2.5f, tm.Obstacles);
            }
            Line("thefinalkattay", 10.5f, tm.Obstacles);
        }

        /// <summary>A box across the track at height y, tagged with its name.</summary>
        static GameObject Line(string tag, float y, GameObject parent)
        {
            GameObject g = Build.Go(tag, parent);
            g.tag = tag;
            g.transform.localPosition = new Vector3(0, y, 0);
            g.AddComponent<BoxCollider2D>().size = new Vector2(6, 0.1f);
            return g;
        }
    }
}
