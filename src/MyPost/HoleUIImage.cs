using UnityEngine;
using UnityEngine.UI;

namespace MyPost
{
    namespace Wipe
    {
        /// <summary>
        /// A screen cover with a round hole (the child hole, sized by its scale). Fill covers the
        /// screen, Open widens the hole until the screen shows, Close shrinks it shut, each in time
        /// seconds.
        /// </summary>
        public class HoleUIImage : Image
        {
            public RectTransform hole;
            public float holeMax = 30f;
            public float time = 0.5f;
            float size;
            float target;

            public void Fill()
            {
                size = target = 0f;
                hole.localScale = Vector3.zero;
            }
            public void Open()
            {
                target = holeMax;
            }
            public void Close()
            {
                target = 0f;
            }

            void Update()
            {
                if (size == target)
                {
                    return;
                }
                size = Mathf.MoveTowards(size, target, holeMax / time * Time.deltaTime);
                hole.localScale = Vector3.one * size;
            }
        }
    }
}
