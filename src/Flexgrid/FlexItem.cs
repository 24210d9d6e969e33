/*
 * Lets a grid child carry a width and height that the parent FlexGrid is told about through
 * CallFromChild whenever either one is set. The object's parent must have a FlexGrid component.
 */
using UnityEngine;

namespace Flexgrid {
    [ExecuteInEditMode]
    public class FlexItem : MonoBehaviour {
        public string Name;
        bool _loaded;
        [SerializeField]
        float _width;
        [SerializeField]
        float _height;

        void callParent() {
            transform.parent.GetComponent<FlexGrid>().CallFromChild();
        }

        public float Width {
            get { return _width; }
            set {
                callParent();
                _width = value;
            }
        }

        public float Height {
            get { return _height; }
            set {
                callParent();
                _height = value;
            }
        }

        /// <summary>
        /// Inspector edits before Start are only stored; once Start has run, the stored values are
        /// re-sent through the setters so the parent grid hears about them.
        /// </summary>
        void OnValidate() {
            if(_loaded) {
                Width = _width;
                Height = _height;
            }
        }

        void Start() {
            _loaded = true;
            OnValidate();
        }

    }
}
