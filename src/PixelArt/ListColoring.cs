/*
 * Keeps the pictures' cell grids in a static list and stores them in one binary file: Init
 * replaces the list with the file's contents, and Save writes the whole list back. Both follow one
 * layout: a map count, then for each map its three sizes and every cell as a 32-bit int.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PixelArt
{
    /// <summary>
    /// A cell's type; Undefined is an empty cell.
    /// </summary>
    public enum SpriteType { Undefined = 0 }

    /// <summary>
    /// A picture: cell types by x, y and layer.
    /// </summary>
    public class ColoringMap
    {
        public int[,,] Voxels;

        public Vector3Int Size
        {
            // Built from the array on each call, so Voxels must be set before Size is read.
            get { return new Vector3Int(Voxels.GetLength(0), Voxels.GetLength(1), Voxels.GetLength(2)); }
        }
    }

    /// <summary>
    /// The colourings and their progress, saved under persistentDataPath.
    /// </summary>
    public static class ListColoring
    {
        public static readonly List<ColoringMap> Colorings = new List<ColoringMap>();

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "ListColoring.bin"); }
        }

        public static void Init()
        {
            // Cleared first so a second Init does not duplicate maps; with no file the list stays
            // empty.
            Colorings.Clear();
            if (!File.Exists(FilePath))
                return;

            using (var reader = new BinaryReader(File.OpenRead(FilePath)))
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // The three reads run left to right, matching the x, y, z order Save writes;
                    // sizes 2, 3, 1 give six cells to read.
                    var voxels = new int[reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32()];
                    for (int x = 0; x < voxels.GetLength(0); x++)
                        for (int y = 0; y < voxels.GetLength(1); y++)
                            for (int z = 0; z < voxels.GetLength(2); z++)
                                voxels[x, y, z] = reader.ReadInt32();
                    Colorings.Add(new ColoringMap { Voxels = voxels });
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            // File.Create overwrites any earlier file, so the saved list is replaced, not appended
            // to.
            using (var writer = new BinaryWriter(File.Create(FilePath)))
            {
                writer.Write(Colorings.Count);
                foreach (var map in Colorings)
                {
                    writer.Write(map.Size.x);
                    writer.Write(map.Size.y);
                    writer.Write(map.Size.z);
                    // Row-major, the order in which Init reads them back.
                    foreach (var voxel in map.Voxels)
                        writer.Write(voxel);
                }
            }
        }
    }
}
