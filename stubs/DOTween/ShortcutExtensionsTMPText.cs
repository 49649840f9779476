// Stand-in for DOTween's TextMesh Pro shortcuts (DG.Tweening.ShortcutExtensionsTMPText, Demigiant; not served by any registry): DOColor, DOFade and DOText on TMP_Text.
using System;
using System.Text;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            ValueTweener<Color> t = DOTween.Create(() => target.color, c => target.color = c, endValue, duration, Lerp.Col);
            t.target = target;
            return t;
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            ValueTweener<float> t = DOTween.Create(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, Lerp.Float);
            t.target = target;
            return t;
        }

        // Types the text in, character by character; with rich text, tags are copied whole and not counted.
        public static Tweener DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // DOTween's DOText also takes a scramble mode and scramble characters; this stub has
            // neither, so it can only type the end text in.
            string end = endValue ?? string.Empty;
            ValueTweener<string> t = DOTween.Create(() => target.text, s => target.text = s, end, duration,
                (start, finish, fraction) => Typed(finish, fraction, richTextEnabled));
            t.target = target;
            return t;
        }

        private static string Typed(string text, float fraction, bool richText)
        {
            int visible = VisibleLength(text, richText);
            int shown = fraction >= 1f ? visible : (int)Math.Round(Mathf.Clamp01(fraction) * visible);
            if (shown >= visible)
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int tagEnd = richText && text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (tagEnd > i)
                {
                    result.Append(text, i, tagEnd - i + 1);
                    i = tagEnd;
                    continue;
                }
                if (count == shown)
                {
                    break;
                }
                result.Append(text[i]);
                count++;
            }
            return result.ToString();
        }

        private static int VisibleLength(string text, bool richText)
        {
            int count = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int tagEnd = richText && text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (tagEnd > i)
                {
                    i = tagEnd;
                    continue;
                }
                count++;
            }
            return count;
        }
    }
}
