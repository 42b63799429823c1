// Stand-in for TextMeshPro's TMP_Text and TMP_TextInfo (TMPro): keeps the text and colour the game sets, and counts the text's lines when the mesh is updated.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int lineCount;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string m_text = "";

        [NonSerialized]
        private TMP_TextInfo m_TextInfo = new TMP_TextInfo();

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_TextInfo textInfo
        {
            get { return m_TextInfo; }
        }

        // Lays the text out again. Without fonts only explicit breaks (a new line or <br>) start
        // a line; an inactive text is left as it was unless asked.
        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false)
        {
            if (!ignoreActiveState && !IsActive())
            {
                return;
            }
            if (string.IsNullOrEmpty(m_text))
            {
                m_TextInfo.lineCount = 0;
                return;
            }
            m_TextInfo.lineCount = m_text.Replace("<br>", "\n").Split('\n').Length;
        }
    }
}
