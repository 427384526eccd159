/*
 * Fades an object out through a dissolve shader. The renderers' shared materials are cloned, moved
 * to a supported shader with the dissolve keyword on, and put on the renderers. A coroutine then
 * raises the dissolve level each frame and finally calls a completion callback. The renderer and
 * material lists are filled beforehand from the context menu, and disabling the component puts the
 * shared materials back. Clone i is made from shared material i, and the lookups rely on that
 * pairing.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace GALMEZA.Survival.Environment {
    public class DissolveEffector : MonoBehaviour {

        public Renderer[] _renderers;
        public List<Material> _sharedMaterials = new List<Material>();

        public Material[] _instancedMaterails;

        public Shader[] _shaderSupports = new Shader[1];

        private Action _completeAction;

        public const string DISOLVE_KEYWORD_ON = "DISSOLVE_ON";
        public const string DISOLVE_KEYWORD_OFF = "DISSOLVE_OFF";

        public const string DISOLVE_LEVEL = "_DissolveLevel";


        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers() {
            // Both shaders are looked up by name; a clone whose shader is not in this list is
            // moved to the first one.
            _renderers = GetComponentsInChildren<Renderer>();
            _shaderSupports = new Shader[] { Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Ultimate"), Shader.Find("PriveLin/Refactored/MultiCompile/Opaque Doublesided Ultimate") };
        }

        [ContextMenu("CollectShaderMaterails")]
        public void CollectShaderMaterails() {

            // Only each renderer's sharedMaterial, its first slot, is collected, and duplicates
            // are skipped, so renderers sharing a material also share one clone.
            foreach(var renderer in _renderers) {
                if(!_sharedMaterials.Contains(renderer.sharedMaterial)) {
                    _sharedMaterials.Add(renderer.sharedMaterial);
                }
            }

        }

        public void CreateInstances() {
            _instancedMaterails = new Material[_sharedMaterials.Count];
            for(int i = 0; i < _instancedMaterails.Length; i++) {
                _instancedMaterails[i] = new Material(_sharedMaterials[i]);
                _instancedMaterails[i].name += "[Temp]";

                if(!_shaderSupports.Contains(_instancedMaterails[i].shader)) {
                    _instancedMaterails[i].shader = _shaderSupports.FirstOrDefault();
                }

                if(_instancedMaterails[i].IsKeywordEnabled(DISOLVE_KEYWORD_ON) == false) {
                    _instancedMaterails[i].EnableKeyword(DISOLVE_KEYWORD_ON);
                    _instancedMaterails[i].DisableKeyword(DISOLVE_KEYWORD_OFF);
                }
            }
        }

        public void ApplyInstances() {



            foreach(var renderer in _renderers) {

                if(!_sharedMaterials.Contains(renderer.sharedMaterial)) {
                    Debug.LogWarning("!_sharedMaterials.Contains " + renderer.sharedMaterial.name);
                    continue;
                }

                int index = _sharedMaterials.IndexOf(renderer.sharedMaterial);

                // Assigning through material makes the clone the renderer's sharedMaterial, which
                // is what RestoreSharedMaterials searches for.
                renderer.material = _instancedMaterails[index];
            }
        }

        private void OnDisable() {
            RestoreSharedMaterials();
        }

        private void RestoreSharedMaterials() {
            if(_instancedMaterails == null) return;
            foreach(var renderer in _renderers) {
                int index = Array.IndexOf(_instancedMaterails, renderer.sharedMaterial);
                if(index >= 0) renderer.sharedMaterial = _sharedMaterials[index];
            }
        }

        [ContextMenu("StartDisolve")]
        public void StartDisolve() {

            // In edit mode this only logs; the dissolve still starts.
            if(!Application.isPlaying) {
                Debug.Log("Dont Start Disolving In Edit Mode! PLEASE!");
            }

            StartDisolve(null);
        }

        /// <summary>
        /// Each call makes and assigns fresh clones and replaces the callback. A dissolve already
        /// running keeps its level and starts writing to the new clones on the next frame.
        /// </summary>
        public void StartDisolve(Action callback) {
            _completeAction = callback;

            CreateInstances();
            ApplyInstances();

            if(_disolveProgress == null) {
                _disolveProgress = DisolveProgress();
                StartCoroutine(_disolveProgress);
            }

        }

        private IEnumerator _disolveProgress;
        private IEnumerator DisolveProgress() {

            var disolveLevel = 0f;
            while(disolveLevel < 0.99f) {

                // Lerp by deltaTime closes about deltaTime of the remaining gap each frame. At 60
                // fps (deltaTime about 0.0167), reaching 0.99 takes about 274 frames, roughly 4.6
                // seconds.
                disolveLevel = Mathf.Lerp(disolveLevel, 1, Time.deltaTime);
                foreach(var material in _instancedMaterails) {
                    material.SetFloat(DISOLVE_LEVEL, disolveLevel);
                }

                yield return null;
            }

            _completeAction?.Invoke();

            _disolveProgress = null;
        }
    }
}
