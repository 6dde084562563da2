/*
 * Merges several materials into one by packing each material's main-texture rectangle into a
 * shared atlas, with one RenderTexture per texture property in use, and cloning the first material
 * with those atlases set. Get hashes the ordered material instance IDs and returns a cached list
 * or builds a new one. To build, collect_info fills the static area buffer, try_pack sorts and
 * packs that buffer with the static packer, and pack blits each texture into its rectangle and
 * stores a normalized offset per material for GetTextureOffset. Use and Release count references,
 * and the last Release destroys the atlases and drops the cache entry. An entity-manager clear
 * frees every cached list. The static buffers are shared, so builds must not overlap.
 */
using System.Collections.Generic;
using pure.utils.atlaspack;
using pure.utils.debug;
using pure.utils.memory;
using pure.utils.texture;
using pure.utils.material;
using game.manager;
using UnityEngine;

namespace game.mono.avatar
{
    /// <summary>
    /// 合并的材质球, 智能合并多个材质, 降低材质球数量
    /// </summary>
    internal class MaterialList
    {
        /// <summary>
        /// Texture properties that can be atlased. Only the first, the main texture, sets a
        /// material's rectangle size; the rest are copied into that same rectangle.
        /// </summary>
        private static readonly int[] support_properties = new int[]
        {
            ShaderProperty.MainTex,
            ShaderProperty.NoiseTex,
            ShaderProperty.ControlTex,
            ShaderProperty.IlluminTex,
        };

        /// <summary>
        /// Keyed by calc_hash of the ordered material list.
        /// </summary>
        private static readonly Dictionary<int, MaterialList> s_cache = new Dictionary<int, MaterialList>();
        /// <summary>
        /// Uses a half-float atlas where the device supports it, otherwise 8-bit ARGB.
        /// </summary>
        private static readonly RenderTextureFormat s_rt_fmt =
                SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf)
                    ? RenderTextureFormat.ARGBHalf
                    : RenderTextureFormat.ARGB32;
        
        /// <summary>
        /// Shared scratch buffer of one area per material, whose id is the material's position, so
        /// one list can hold at most 15 materials; a 16th throws an index error in collect_info.
        /// </summary>
        private static readonly TextureArea[] s_areas = new TextureArea[15];
        private const int START_SIZE = 512;
        private const int MAX_SIZE = 1024;
        /// <summary>
        /// Shared packer, reset to 512x512 before each build.
        /// </summary>
        private static readonly IRectPack s_packer = new CppRectPack(START_SIZE, START_SIZE);

        public Material material { get; private set; }

        private readonly int _id;
        private int _referenceCount;
        private bool _disposed;
        private RenderTexture[] _textures;
        private mat_slot[] _slots;


        /// <summary>
        /// Removing the handler before adding it keeps exactly one subscription to the clear event.
        /// </summary>
        static MaterialList()
        {
            EntityManager.ClearCallback -= clear;
            EntityManager.ClearCallback += clear;
        }

        /// <summary>
        /// Frees every cached atlas and empties the cache; the lists themselves are not marked
        /// disposed.
        /// </summary>
        private static void clear()
        {
            foreach (var pair in s_cache)
            {
                pair.Value.dispose_texture();
            }
            s_cache.Clear();
        }



        /// <summary>
        /// Order matters. IDs 5 then 7 give 0*31+5=5, then 5*31+7=162, while 7 then 5 give 222.
        /// </summary>
        private static int calc_hash(IList<Material> materials)
        {
            int hash = 0;
            for (int i = 0; i < materials.Count; i++)
            {
                hash = hash * 31 + materials[i].GetInstanceID();
            }
            return hash;
        }

        /// <summary>
        /// Get adds no reference; callers pair Use with Release.
        /// </summary>
        internal static MaterialList Get(IList<Material> materials)
        {
            int hash = calc_hash(materials);
            MaterialList exist;
            if (s_cache.TryGetValue(hash, out exist))
            {
                return exist;
            }

            exist = new MaterialList(hash);
            exist.build(materials);
            s_cache.Add(hash, exist);
            return exist;
        }

        public MaterialList(int id)
        {
            _id = id;
        }

        /// <summary>
        /// Returns the material's rectangle as (x, y, width, height) fractions of the atlas; a
        /// material with no stored slot gets Vector4.zero.
        /// </summary>
        public Vector4 GetTextureOffset(Material mat)
        {
            int key = mat.GetInstanceID();
            for (int i = 0; i < _slots.Length; i++)
            {
                mat_slot slot = _slots[i];
                if (slot.material == key)
                {
                    return slot.textureOffset;
                }
            }
            return Vector4.zero;
        }

        private void build(IList<Material> materials)
        {
            s_packer.Clear();
            s_packer.Reset(START_SIZE, START_SIZE);
            pack(s_packer, materials);
        }

        private void pack(IRectPack pack, IList<Material> materials)
        {
            int size = materials.Count;
            using (var ll = new RecycleListVO<int>())
            {
                var list = ll.list;

                for (int i = 0; i < materials.Count; i++)
                {
                    collect_info(i, materials[i], list);
                }

                // Throws when no attempt up to the size limit fits, naming the first material.
                bool success = try_pack(pack, size);
                if (!success)
                {
                    throw new System.Exception(string.Format("pack error, {0}", materials[0]));
                }

                int width, height;
                // The packer still holds the size of the successful attempt, and every atlas is
                // created at the size read here.
                pack.GetPowerPackSize(out width, out height);

                // One atlas per texture property found, in the order collect_info first saw them,
                // so _textures[j] pairs with list[j].
                _textures = new RenderTexture[list.Count];
                for (int i = 0; i < _textures.Length; i++)
                {
                    RenderTexture rt = new RenderTexture(width, height, 0, s_rt_fmt)
                    {
                        useMipMap = true,
                        autoGenerateMips = true,
                    };
                    _textures[i] = rt;
                }

                // Example: a 1024x512 atlas and a rect at (512, 0) sized 256x256 give the offset
                // (0.5, 0, 0.25, 0.5).
                float stride_x = 1f / width, stride_y = 1f / height;
                _slots = new mat_slot[size];
                Rect rect = new Rect();
                for (int i = 0; i < materials.Count; i++)
                {
                    // The sort before packing reordered the areas; each keeps its material's
                    // index as id. A material with no main texture has a 0x0 area.
                    TextureArea area = s_areas[i];
                    int m = area.id;
                    Material material = materials[m];
                    if (area.status != TextureArea.Status.Nothing)
                    {
                        rect = new Rect(area.x, area.y, area.width, area.height);
                        for (int j = 0; j < list.Count; j++)
                        {
                            Texture t = material.GetTexture(list[j]);
                            Texture2D tex = t as Texture2D;
                            if (tex)
                            {
                                // Properties this material lacks are skipped, so its rectangle in
                                // that atlas is not written.
                                TextureCopier.GraphicBlit(rect, tex, _textures[j]);
                            }
                        }
                        Vector4 offset = new Vector4(rect.x * stride_x, rect.y * stride_y, rect.width * stride_x, rect.height * stride_y);
                        mat_slot slot = new mat_slot {material = material.GetInstanceID(), textureOffset = offset};
                        // Slots are indexed by the material's original index; a material whose
                        // area was not placed keeps a default slot.
                        _slots[m] = slot;
                    }
                }
                Material template_mat = materials[0];
                // The merged material is created from the first material; only the atlased texture
                // properties are replaced.
                this.material = RuntimeObject.CreateMaterial(template_mat);
                for (int i = 0; i < list.Count; i++)
                {
                    this.material.SetTexture(list[i], _textures[i]);
                }
                this.material.name = string.Format("__material_list_[{0:X}]__", _id);
            }
        }

        /// <summary>
        /// Adds each supported property for which this material has a Texture2D to the shared list
        /// once. Then writes the material's area at its index, sized from the main texture, with
        /// the index as its id.
        /// </summary>
        private static void collect_info(int index, Material m, ICollection<int> properties)
        {
            s_areas[index] = new TextureArea(0, 0, index);
            for (int t = 0; t < support_properties.Length; t++)
            {
                int sp = support_properties[t];
                Texture2D tex = m.HasProperty(sp) ? (Texture2D)m.GetTexture(sp) : null;
                if (tex && !properties.Contains(sp))
                {
                    properties.Add(sp);
                }

                if (t == 0 && tex && tex != null)
                {
                    var area = new TextureArea
                    {
                        width = tex.width,
                        height = tex.height,
                        id = index,
                    };
                    s_areas[index] = area;
                }
            }
        }



        /// <summary>
        /// Packs, and while a pack fails doubles one side per pass (width on even passes, height on
        /// odd ones) and packs again, up to 100 times. It returns true at the first pack that fits.
        /// </summary>
        private static unsafe bool try_pack(IRectPack pack, int size)
        {
            // Sorting reorders s_areas, which is why pack reads each area's id instead of its
            // position.
            CppRectPack.Sort(s_areas, size, RectPackMethod.Pack);

            fixed (TextureArea* ptr = s_areas)
            {
                int count = 0;

                // Example of growth: attempts run at 512x512, 512x1024, 1024x1024, 1024x2048 and
                // 2048x2048. After the fifth failure both sides exceed 1024, so false is returned.
                pack.Reset(START_SIZE, START_SIZE);
                // A pack that fits leaves the packer at that size, which the caller reads for the atlas.
                while (count++ < 100)
                {
                    // Status is reset before each attempt so placements from a failed attempt do
                    // not carry over.
                    clear_infos(ptr, size);
                    bool ok = pack.Pack(ptr, size);
                    if (ok)
                    {
                        return true;
                    }

                    if (pack.width <= MAX_SIZE || pack.height <= MAX_SIZE)
                    {
                        int width = count % 2 == 0 ? (pack.width << 1) : pack.width;
                        int height = count % 2 == 1 ? (pack.height << 1) : pack.height;
                        pack.Reset(width, height);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return false;
        }
        private static unsafe void clear_infos(TextureArea* list, int size)
        {
            for (int i = 0; i < size; i++)
            {
                list[i].status = TextureArea.Status.Nothing;
            }
        }

        private struct mat_slot
        {
            /// <summary>
            /// 原材质球的实例ID
            /// </summary>
            internal int material;

            /// <summary>
            /// 该材质的贴图在大图里的坐标
            /// </summary>
            internal Vector4 textureOffset;
        }

        /// <summary>
        /// Each Use needs a matching Release.
        /// </summary>
        public void Use()
        {
            _referenceCount++;
        }

        /// <summary>
        /// The count never goes below zero. Reaching zero disposes, and _disposed makes that happen
        /// only once.
        /// </summary>
        public void Release()
        {
            _referenceCount--;
            if (_referenceCount < 0)
            {
                _referenceCount = 0;
            }
            if (_referenceCount == 0)
            {
                dispose();
            }
        }




        private void dispose_texture()
        {
            if (_textures != null)
            {
                for (int i = 0; i < _textures.Length; i++)
                {
                    RenderTexture tex = _textures[i];
                    if (tex)
                    {
                        Object.DestroyImmediate(tex);
                    }
                }
                _textures = null;
            }
            if (material)
            {
                Object.DestroyImmediate(material);
                material = null;
            }
        }

        /// <summary>
        /// Removes its own cache entry so the next Get with these materials builds afresh.
        /// </summary>
        private void dispose()
        {
            if (!_disposed)
            {
                _disposed = true;
                dispose_texture();
                s_cache.Remove(_id);
            }
        }
    }
}
