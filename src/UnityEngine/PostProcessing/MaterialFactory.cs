/*
 * Caches one material per shader name so post effects share materials, and Dispose releases all of
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Creates the material on the first request and returns the cached one afterwards. Throws
        /// ArgumentException when Shader.Find finds no shader.
        /// </summary>
        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name uses the text after the last slash, so "Hidden/Post FX/Bloom" becomes
                // "PostFX - Bloom". With no slash, LastIndexOf gives -1 and the whole name is
                // used. DontSave keeps the material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Passes every cached material to GraphicsUtils.Destroy, then empties the cache so
            // later Get calls build new materials.
            var enumerator = m_Materials.GetEnumerator();
            while(enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }
            m_Materials.Clear();
        }
    }
}
