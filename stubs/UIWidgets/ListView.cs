// Stand-in for the UIWidgets library: a list view that holds its items and its selection, shows one item per
// entry (a text and a button that selects it) and tells its listeners when an item is selected; a combo box
// that puts the selected item's text in its input. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgets
{
    public class ObservableList<T> : List<T>
    {
        public ObservableList() { }
        public ObservableList(IEnumerable<T> collection) : base(collection) { }
    }

    [Serializable]
    public class ListViewStringEvent : UnityEvent<int, string> { }

    public class ListView : MonoBehaviour
    {
        private ObservableList<string> dataSource = new ObservableList<string>();
        private int selectedIndex = -1;

        public ListViewStringEvent OnSelectString = new ListViewStringEvent();

        // A new list keeps no selection.
        public ObservableList<string> DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value ?? new ObservableList<string>();
                selectedIndex = -1;
                foreach (Transform item in transform)
                {
                    if (item.name == "item")
                    {
                        Destroy(item.gameObject);
                    }
                }
                for (int i = 0; i < dataSource.Count; i++)
                {
                    int index = i;
                    var item = new GameObject("item", typeof(RectTransform));
                    item.transform.SetParent(transform, false);
                    item.AddComponent<Text>().text = dataSource[i];
                    item.AddComponent<Button>().onClick.AddListener(() => SelectedIndex = index);
                }
            }
        }

        // Selecting an index that the list holds tells the listeners; -1 clears the selection.
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < 0 || value >= dataSource.Count)
                {
                    selectedIndex = -1;
                    return;
                }
                selectedIndex = value;
                OnSelectString.Invoke(value, dataSource[value]);
            }
        }

        // Gives the list the event system's selection while it has a selected item.
        public void SelectComponent()
        {
            if (selectedIndex >= 0 && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
    }

    public class Combobox : MonoBehaviour
    {
        [SerializeField]
        private ListView listView;

        [SerializeField]
        private InputField input;

        private void Start()
        {
            listView.OnSelectString.AddListener((index, text) => input.text = text);
        }
    }
}
