/*
 * Swaps the materials of a chosen root's renderers for clones that use one overlay shader, so
 * their color can be changed and later reverted. GameInitialize is the runtime path: it reverts
 * what is applied, collects the new root's renderers and materials, clones them and applies the
 * clones. SetActive switches between clones and originals, and SetColor tints every clone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALMEZA.Survival.Environment {
    public class MaterialSwapEffector : MonoBehaviour {
        GameObject _root;
        public GameObject Root {
            get { return _root; }
            // When the root changes, the old root's clones are reverted before _renderers is
            // replaced, because RevertToDefault works on the current renderer list.
            private set {
                if(value != _root) {
                    if(_root != null) {
                        SetActive(false);
                    }
                }
                _root = value;
            }
        }

        public Renderer[] _renderers;
        public List<Material> _sharedMaterials = new List<Material>();

        public Material[] _instancedMaterails;

        public Shader _shader;

        [ContextMenu("Initialize")]
        public void Initialize() {
            _shader = Shader.Find("Sprites/Default Overlay");
        }

        public void GameInitialize(GameObject root) {
            // Reverting first matters because CreateInstances below replaces the clone array.
            // Renderers still holding old clones could then no longer be matched back to their
            // originals.
            if(root == _root && _root != null) {
                SetActive(false);
            }
            Root = root;
            InitializeRenderers(root);
            // _sharedMaterials is appended to and never cleared, so materials from earlier roots
            // stay in it and are cloned again.
            CollectShaderMaterails();
            CreateInstances();
            SetActive(true);
        }

        [ContextMenu("InitializeRenderers")]
        public void InitializeRenderers() {
            InitializeRenderers(this.gameObject);
        }

        public void InitializeRenderers(GameObject root) {
            _renderers = root.GetComponentsInChildren<Renderer>();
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
                _instancedMaterails[i].name += " [Swaped]";
                // _shader comes from Initialize or from the serialized value, and every clone gets
                // it regardless of its original shader.
                _instancedMaterails[i].shader = _shader;
            }
        }

        [ContextMenu("ApplyInstances")]
        public void ApplyInstances() {

            foreach(var renderer in _renderers) {

                // A renderer already showing a clone is skipped here, so applying twice changes
                // nothing.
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
        public void RevertToDefault() {


            foreach(var renderer in _renderers) {
                int index = Array.IndexOf(_instancedMaterails, renderer.sharedMaterial);

                if(index >= 0)
                    renderer.sharedMaterial = _sharedMaterials[index];
                else
                    Debug.Log("INDEX LESS 0");
            }
        }
        public void SetColor(Color color) {
            for(int i = 0; i < _instancedMaterails.Length; i++) {
                _instancedMaterails[i].SetColor("_Color", color);
            }
        }
        public void SetActive(bool state) {
            if((_instancedMaterails == null || _instancedMaterails.Length == 0)) {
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
