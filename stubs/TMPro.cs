// Stand-in for TextMesh Pro (TMPro): a label that prints its text when a player could see it change. Not the real library.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                string newText = value ?? "";
                if (newText == m_text)
                {
                    return;
                }
                m_text = newText;
                if (gameObject != null && gameObject.activeInHierarchy)
                {
                    Console.WriteLine("[text] " + Display.PathOf(gameObject) + ": " + m_text);
                }
            }
        }

        internal override string VisibleText => m_text;
    }
}
