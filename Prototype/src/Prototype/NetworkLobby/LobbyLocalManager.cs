/*
 * Prepares the lobby scene. Awake keeps the first instance in _instance and destroys the game
 * object of any later one. The Start coroutine sets the back-button state and plays the menu
 * music. Offline only, it also tints the camera and places a waveKatta copy at (0, -2.15, 0). It
 * then waits each frame until LobbyManager.s_Singleton exists, shows its gamePlayerTitle and
 * clears the dedicated-server and scene-change flags. The two particle methods recolour
 * levelAlterParticleSystem with the theme's wall colour before playing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Prototype.NetworkLobby
{
    public partial class LobbyLocalManager : MonoBehaviour
    {
        public GameObject mainCamera, waveKatta, currentWaveKatta;
        public static LobbyLocalManager _instance;

        public ThemeData currentThemeData;
        public ParticleSystem levelAlterParticleSystem;
        void Awake()
        {
            if (_instance == null)
            {
                _instance = GetComponent<LobbyLocalManager>();
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
        // Use this for initialization
        IEnumerator Start()
        {

            BackBinder._instance.setState(BackBinder.UIState.MULLOBBY);
            AudioManager._instance.playMulMenuMusic();
            if (!LobbyManager.isInOnlineMode)
            {
                mainCamera.GetComponent<Camera>().backgroundColor = currentThemeData.camboxColor;
                currentWaveKatta = Instantiate(waveKatta);
                currentWaveKatta.transform.position = new Vector3(0, -2.15f, 0);
            }
                

            // WaitUntil checks checkLobbyManager every frame, so the lines below run only once the
            // singleton is non-null.
            yield return new WaitUntil(checkLobbyManager);

           

            LobbyManager.s_Singleton.gamePlayerTitle.SetActive(true);
            LobbyManager.isDedicatedServer = false;
            LobbyManager.isDedicatedServerClient = false;
            LobbyManager.s_Singleton.isInSceneChange = false;
        }

        bool checkLobbyManager()
        {
            return LobbyManager.s_Singleton != null;
        }
        public void destroyWaveKatta()
        {
            try
            {
                // The lookup uses the name Unity gives an instantiated clone; any exception is
                // logged, not rethrown.
                Destroy(GameObject.Find("wave katta(Clone)"));
            }
            catch(Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        public void playLevelUpParticleSystem()
        {
            var main = levelAlterParticleSystem.main;
            main.startColor = currentThemeData.wallColor;
            // Zero gravity here, against 2 in playLevelDownParticleSystem, is the only difference
            // between the two effects.
            main.gravityModifier = 0;
            levelAlterParticleSystem.Play();
        }


        public void playLevelDownParticleSystem()
        {
            var main = levelAlterParticleSystem.main;
            main.startColor = currentThemeData.wallColor;
            main.gravityModifier = 2;
            levelAlterParticleSystem.Play();
        }
    }
}
