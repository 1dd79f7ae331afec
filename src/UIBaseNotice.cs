/*
 * Builds a bare notice dialog in code instead of loading a prefab. GetObject must run first: it
 * creates an inactive root under the given parent, with a "content" text child and two button
 * children that each hold a "label" text child. Until GetObject runs, transform and m_labContent
 * stay null, so every other method would throw. SetContent and SetButton then fill in the texts,
 * and Show and Hide switch the root on and off.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ResUpdate
{
    /// <summary>
    /// 提示框基类：内容文本和两个按钮btn_1、btn_2
    /// </summary>
    internal class UIBaseNotice
    {
        public Transform transform = null;
        public GameObject btn_1 = null;
        public GameObject btn_2 = null;

        private TextMeshProUGUI m_labContent = null;

        public UIBaseNotice(Transform parent)
        {
        }

        // 提示框的预制体是引擎资源, 这里直接创建最简单的界面
        public bool GetObject(Transform parent)
        {
            // The root takes the runtime type's name, so each subclass gets its own object name.
            // It starts inactive, so nothing is visible until Show.
            GameObject obj = new GameObject(GetType().Name);
            obj.SetActive(false);
            obj.transform.SetParent(parent);
            transform = obj.transform;

            m_labContent = CreateChild(transform, "content").AddComponent<TextMeshProUGUI>();
            btn_1 = CreateButton("btn_1");
            btn_2 = CreateButton("btn_2");
            return true;
        }

        private GameObject CreateButton(string name)
        {
            GameObject btn = CreateChild(transform, name);
            btn.AddComponent<Button>();
            CreateChild(btn.transform, "label").AddComponent<TextMeshProUGUI>();
            return btn;
        }

        private static GameObject CreateChild(Transform parent, string name)
        {
            GameObject obj = new GameObject(name);
            obj.transform.SetParent(parent);
            return obj;
        }

        // 有几个文字显示几个按钮
        public void SetButton(string[] texts)
        {
            GameObject[] btns = { btn_1, btn_2 };
            for (int i = 0; i < btns.Length; i++)
            {
                // With texts of length 1, btn_1 is shown with texts[0] and btn_2 is hidden. Any
                // texts past the second are ignored.
                btns[i].SetActive(i < texts.Length);
                // This relies on CreateButton having named the text child "label".
                if (i < texts.Length) btns[i].transform.Find("label").GetComponent<TextMeshProUGUI>().text = texts[i];
            }
        }

        public void SetContent(string strContent)
        {
            m_labContent.text = strContent;
        }

        public virtual void Show(object[] args = null)
        {
            transform.gameObject.SetActive(true);
        }

        public void Hide()
        {
            transform.gameObject.SetActive(false);
        }

        /// <summary>
        /// The base returns an empty array, which SetButton would treat as hiding both buttons.
        /// </summary>
        public virtual string[] GetButtonText()
        {
            return new string[0];
        }
    }
}
