/*
 * Toggles an outline on the object's renderers by putting clones of their shared materials on
 * them, with the outline shader swapped in and a width set. InitializeRenderers fills the renderer
 * list and finds the shaders by name from the context menu, and CollectShaderMaterails gathers the
 * materials. SetOutline is the runtime switch: it builds the clones once, then applies or reverts
 * them. Clone i is made from shared material i.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using GALMEZA.Plugins.Splunk;
using GALMEZA.Portable.Singletons;

namespace GALMEZA.Survival.Environment {
    public class OutlineEffector : MonoBehaviour {

        [SerializeField]
        private Renderer[] _renderers = new Renderer[0];
        public List<Material> _sharedMaterials = new List<Material>();

        public Material[] _instancedMaterails;

        public Shader[] _shaderSupportsTransition = new Shader[1];


        private Action _completeAction;
        public Shader _outlineShader;

        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers() {
            _renderers = GetComponentsInChildren<Renderer>();
            _shaderSupportsTransition = new Shader[] { Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Ultimate"), Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Doublesided Ultimate") };
            _outlineShader = Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Outline Ultimate");
        }

        [ContextMenu("CollectShaderMaterails")]
        public void CollectShaderMaterails() {

            foreach(var renderer in _renderers) {
                if(!_sharedMaterials.Contains(renderer.sharedMaterial)) {
                    _sharedMaterials.Add(renderer.sharedMaterial);
                }
            }

        }
        [ContextMenu("CreateInstances")]
        public void CreateInstances() {
            _instancedMaterails = new Material[_sharedMaterials.Count];
            for(int i = 0; i < _instancedMaterails.Length; i++) {
                _instancedMaterails[i] = new Material(_sharedMaterials[i]);
                _instancedMaterails[i].name += " [OutlineTemp]";

                // Only clones using one of the two transition shaders get the outline shader.
                // Others keep their own shader but still have _Outline set to 0.015.
                if(_shaderSupportsTransition.Contains(_instancedMaterails[i].shader)) {
                    _instancedMaterails[i].shader = _outlineShader;
                }

                _instancedMaterails[i].SetFloat("_Outline", 0.015f);
            }
        }

        [ContextMenu("ApplyInstances")]
        public void ApplyInstances() {

            foreach(var renderer in _renderers) {

                // A null renderer is reported to the SplunkController as an exception with this
                // object's name, then skipped.
                if(renderer == null) {
                    SingletonMonoBehaviour<SplunkController>.Instance.SendException("[OutlineEffector] -> ApplyInstances : Null Ref", gameObject.name);
                    continue;
                }

                // A renderer already showing a clone fails this check, so repeated applies leave
                // it alone.
                if(!_sharedMaterials.Contains(renderer.sharedMaterial)) {
                    continue;
                }
                int index = _sharedMaterials.IndexOf(renderer.sharedMaterial);
                if(index >= 0)
                    renderer.material = _instancedMaterails[index];
                else
                    Debug.Log("ApplyInstances INDEX LESS 0");




            }
        }

        [ContextMenu("RevertToDefault")]
        void RevertToDefault() {


            foreach(var renderer in _renderers) {

                if(renderer == null) {
                    SingletonMonoBehaviour<SplunkController>.Instance.SendException("[OutlineEffector] -> RevertToDefault : Null Ref", gameObject.name);
                    continue;
                }
                // The renderer's current material is matched against the clones; a renderer still
                // on its original gives -1 and is left as is.
                int index = Array.IndexOf(_instancedMaterails, renderer.sharedMaterial);

                if(index >= 0)
                    renderer.sharedMaterial = _sharedMaterials[index];
            }
        }

        /// <summary>
        /// Clones are created on the first call and reused by later toggles, so the outline can be
        /// switched on and off without making new materials.
        /// </summary>
        public void SetOutline(bool state) {
            if(( _instancedMaterails == null || _instancedMaterails.Length == 0 )) {
                CreateInstances();
            }
            if(state) {
                ApplyInstances();
            } else {
                RevertToDefault();
            }
        }
    }
}
