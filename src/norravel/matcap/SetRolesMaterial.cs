/*
 * Publishes a character tint, rim color and rim strength as global shader properties, so every
 * material reading those globals changes together. Each property setter stores its value and
 * pushes it. Init re-pushes the serialized values and runs from Start in edit mode as well as play
 * mode.
 */
using UnityEngine;
namespace norravel.matcap
{
    [ExecuteInEditMode]
    public class SetRolesMaterial : MonoBehaviour
    {
        [Header("[ 设置角色颜色 ]")]
        [SerializeField]
        private Color _globalColor = Color.white;
        [Header("[ 设置边缘光颜色 ]")]
        [SerializeField]
        private Color _globalRimColor = Color.white;
        [Header("[ 设置边缘光强度 ]")]
        [SerializeField]
        private float _globalRimInents = 1;

        public Color _GlobalColor
        {
            get { return _globalColor; }
            set
            {
                _globalColor = value;
                Shader.SetGlobalColor("_srmGlobalColor", value);
            }
        }
        public Color _GlobalRimColor
        {
            get { return _globalRimColor; }
            set
            {
                _globalRimColor = value;
                Shader.SetGlobalColor("_srmGlobalRimColor", value);
            }
        }
        public float _GlobalRimInents
        {
            get { return _globalRimInents; }
            set
            {
                _globalRimInents = value;
                Shader.SetGlobalFloat("_srmGlobalRimInents", value);
            }
        }

        void Start()
        {
            Init();
        }

        public void Init()
        {
            // Routing the fields through their own properties is what sends inspector values to
            // the shaders, since serialized edits bypass the setters.
            _GlobalColor = _globalColor;
            _GlobalRimColor = _globalRimColor;
            _GlobalRimInents = _globalRimInents;
        }
    }
}
