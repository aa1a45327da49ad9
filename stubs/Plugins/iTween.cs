// Stand-in for the iTween plug-in: MoveTo and FadeTo run over time (scaled) as a component on the
// target, moving its position or fading the alpha of its sprites and UI graphics and its children's.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float fromAlpha, toAlpha, duration, elapsed;
    bool fade;

    public static void MoveTo(GameObject target, Vector3 position, float time) =>
        Begin(target, false, time, t => { t.from = target.transform.position; t.to = position; });

    public static void FadeTo(GameObject target, float alpha, float time) =>
        Begin(target, true, time, t => { t.fromAlpha = Alpha(target); t.toAlpha = alpha; });

    static void Begin(GameObject target, bool fade, float time, System.Action<iTween> init)
    {
        // A new tween of the same kind replaces a running one.
        foreach (iTween old in target.GetComponents<iTween>().Where(t => t.fade == fade)) Destroy(old);
        iTween tw = target.AddComponent<iTween>();
        tw.fade = fade;
        tw.duration = time;
        init(tw);
    }

    static float Alpha(GameObject g)
    {
        SpriteRenderer s = g.GetComponentInChildren<SpriteRenderer>();
        if (s != null) return s.color.a;
        Graphic gr = g.GetComponentInChildren<Graphic>();
        return gr != null ? gr.color.a : 1f;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
        if (fade)
        {
            float a = Mathf.Lerp(fromAlpha, toAlpha, k);
            foreach (SpriteRenderer s in GetComponentsInChildren<SpriteRenderer>(true)) s.color = new Color(s.color.r, s.color.g, s.color.b, a);
            foreach (Graphic g in GetComponentsInChildren<Graphic>(true)) g.color = new Color(g.color.r, g.color.g, g.color.b, a);
        }
        else transform.position = Vector3.Lerp(from, to, k);
        if (k >= 1) Destroy(this);
    }
}
