using UnityEngine;

namespace PixelArt
{
    public static class Materials
    {
        /// <summary>
        /// Re-binds each loaded material to the engine's shader of the same name.
        /// </summary>
        public static void UpdateShaders()
        {
            foreach (var material in Resources.FindObjectsOfTypeAll<Material>())
            {
                var shader = Shader.Find(material.shader.name);
                if (shader != null)
                    material.shader = shader;
            }
        }
    }
}
