// Stand-in for the AppAdvisory VSGIF plug-in: Record counts the frames shown while recording;
// DOSave ends the recording, and GIFElement's worker then encodes them, 60 frames a second of real
// time, raising m_Progress to 100, and writes slgr.gif (blank frames of the recorded count) to the
// data folder when it is done.
using System.IO;
using UnityEngine;

namespace AppAdvisory.VSGIF
{
    public class Record : MonoBehaviour
    {
        public static Record _instance;
        public float m_Progress;
        public bool recording;
        public int frames;

        void Awake() { _instance = this; }

        public static void DORec() { _instance.recording = true; _instance.frames = 0; _instance.m_Progress = 0; }

        public static void DOSave() { _instance.recording = false; GIFElement._instance.workerIsDone = false; }

        void Update() { if (recording) frames++; }
    }

    public class GIFElement : MonoBehaviour
    {
        public static GIFElement _instance;
        public bool workerIsDone;
        bool working;

        void Awake() { _instance = this; }

        public void startGIFWorker()
        {
            working = true;
            workerIsDone = false;
            Record._instance.m_Progress = 0;
        }

        void Update()
        {
            if (!working) return;
            Record._instance.m_Progress += 100f * 60f * Time.unscaledDeltaTime / System.Math.Max(1, Record._instance.frames);
            if (Record._instance.m_Progress < 100f) return;
            Record._instance.m_Progress = 100f;
            WriteGif(Path.Combine(Application.persistentDataPath, "slgr.gif"), Record._instance.frames);
            working = false;
            workerIsDone = true;
        }

        /// <summary>A 1x1 GIF89a with one blank frame per recorded frame (at least one).</summary>
        static void WriteGif(string path, int frames)
        {
            using var s = new BinaryWriter(File.Create(path));
            s.Write(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
            s.Write((ushort)1); s.Write((ushort)1); s.Write((byte)0x80); s.Write((byte)0); s.Write((byte)0);
            s.Write(new byte[] { 0, 0, 0, 255, 255, 255 });
            for (int i = 0; i < System.Math.Max(1, frames); i++)
            {
                s.Write(new byte[] { 0x21, 0xF9, 4, 0, 2, 0, 0, 0 });
                s.Write((byte)0x2C); s.Write((ushort)0); s.Write((ushort)0); s.Write((ushort)1); s.Write((ushort)1); s.Write((byte)0);
                s.Write(new byte[] { 2, 2, 0x44, 0x01, 0 });
            }
            s.Write((byte)0x3B);
        }
    }
}
