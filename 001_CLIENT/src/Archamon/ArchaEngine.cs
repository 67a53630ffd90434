/*
 * Holds the scene: terrain segments cached in buff_map, plus one flat objects list of tree
 * billboards, castle models from EngineMap.Objects and creature billboards. InitBuffers copies
 * those sources once, so it must run after the map, EngineMap.Objects and EngineCreature.Creatures
 * are filled. Each Render rebuilds any missing or changed segment in the 3x3 block around the
 * camera, draws the nine segments, then draws every object. Creature movement runs from
 * AnimateCreatures through Creature.Animate and back to RefreshSelectedCreature, which moves the
 * billboards.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.DirectX;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    /// <summary>
    /// Scena hry: segmenty terenu kolem kamery (ObjMap v buff_map), stavby, stromy a bytosti.
    /// </summary>
    public class ArchaEngine {
        /// <summary>Segmenty terenu (ObjMap), ID = SegmentItem.MyID</summary>
        internal VXOBuffers buff_map;
        /// <summary>
        /// Everything here is drawn after the terrain; trees are also kept in trees so that
        /// animation touches only them.
        /// </summary>
        internal ArrayList objects = new ArrayList();
        internal ArrayList MapPopisky = new ArrayList();
        internal EnvItem NowEnvItem = new EnvItem();
        internal Point camSegm, NowEI;
        private ArrayList trees = new ArrayList();
        /// <summary>
        /// Cycles 1, 2, 1, 2 through TreeAnimating.
        /// </summary>
        private int treeFrame = 1;

        internal void InitBuffers() {
            buff_map = new VXOBuffers(32, 1, false);
            // Without a texture store, texTree and texCre stay null, so no tree or creature
            // billboards are made, while castle models are still added.
            VXTexture texTree = World.Textures == null ? null : World.Textures[Data.TexsBuffer[5]];
            VXTexture texCre = World.Textures == null ? null : World.Textures[Data.TexsBuffer[6]];
            for (int i = 0; i < Data.mapa.MapaX; i++)
                for (int j = 0; j < Data.mapa.MapaY; j++)
                    if (Data.mapa.GetMapItem(i, j).objTyp == MapObjTypes.Strom && texTree != null) {
                        // The billboard sits at the cell centre, (i+0.5)*Unit, but its height is
                        // sampled at the cell corner i*Unit and raised by 1.
                        ObjBill tree = new ObjBill(texTree, (i + 0.5f) * World.Unit, Data.mapa.GetHeight(i * World.Unit, j * World.Unit) + 1, (j + 0.5f) * World.Unit, 1f, 1f);
                        trees.Add(tree);
                        objects.Add(tree);
                    }
            foreach (ArrayList model in EngineMap.Objects)
                foreach (ObjTexture ot in model)
                    objects.Add(ot);
            if (texCre != null)
                foreach (Creature c in EngineCreature.Creatures)
                    objects.Add(new CreatureObj(c, texCre));
            // CreatureObj is built at height 0, so this call places the billboards on their cells
            // straight away.
            RefreshSelectedCreature();
        }

        internal void ResetBuffers() {
            buff_map.ResetBufferTotal();
        }

        internal void CloseArchaEngine() {
            buff_map.CloseBuffer();
        }

        internal void UnselectCreature() {
            EngineCreature.CreSelect = null;
        }

        /// <summary>Posune billboardy bytosti na jejich policka a obnovi minimapu</summary>
        internal void RefreshSelectedCreature() {
            // Only CreatureObj entries move; each one does a linear GetCreature search, so the
            // cost grows with the square of the creature count.
            foreach (ObjBase ob in objects) {
                CreatureObj co = ob as CreatureObj;
                if (co == null) continue;
                Creature c = EngineCreature.GetCreature(co.MyId);
                float x = (c.X + 0.5f) * World.Unit, z = (c.Y + 0.5f) * World.Unit;
                co.MoveInVertexes(x, Data.mapa.GetHeight(x, z) + 1, z, false);
            }
            // The minimap is refreshed on every call, including those caused by creature moves.
            Data.mapa.RefreshGameMapTex();
        }

        /// <summary>Stromy: dalsi snimek animace</summary>
        internal void TreeAnimating() {
            // treeFrame % 2 + 1 maps 1 to 2 and 2 to 1.
            treeFrame = treeFrame % 2 + 1;
            foreach (ObjBill tree in trees) tree.SetAnimFrame(treeFrame);
        }

        internal void AnimateCreatures() {
            bool moved = false;
            foreach (Creature c in EngineCreature.Creatures)
                if (c.HaveAnyCil) {
                    c.Animate();
                    moved = true;
                }
            // Billboards and minimap are refreshed once per call, and only if at least one
            // creature had a target.
            if (moved) RefreshSelectedCreature();
        }

        /// <summary>
        /// Teren: segmenty okolo kamery z buff_map (chybejici se vytvori), pak ostatni objekty.
        /// </summary>
        internal void Render() {
            SegmentSystem ss = Data.Segms;
            // Camera world coordinates divided by Unit give the cell coordinates used for the
            // segment lookup.
            camSegm = ss.GetSegmentPos(World.cam.X / World.Unit, World.cam.Z / World.Unit);
            NowEI = camSegm;
            VXTexture terrain = World.Textures[Data.TexsBuffer[3]];
            // 3x3 segments around the camera, e.g. camSegm (4,7) renders columns 3..5 and rows
            // 6..8.
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++) {
                    int sx = camSegm.X + dx, sy = camSegm.Y + dy;
                    SegmentItem si = ss.GetSegmItem(sx, sy);
                    // The id is computed from the segment coordinates and is the key that buff_map
                    // is searched by.
                    int id = si.GetIDManual(sx, sy);
                    int index = buff_map.GetIndexByID(id, 0);
                    ObjMap om = (ObjMap)buff_map.GetBuffer(index, 0);
                    // A segment is rebuilt when it is not cached or is flagged Changed; rebuilding
                    // clears the flag and counts in _SegmentRefresh.
                    if (om == null || si.Changed) {
                        // The segment's origin in cells is sx*SegmSizeX, sy*SegmSizeY.
                        om = new ObjMap(terrain, 8, Data.mapa.Teren, ss.SegmSizeX, ss.SegmSizeY, sx * ss.SegmSizeX, sy * ss.SegmSizeY, sx, sy);
                        // int.MinValue means the id is not cached. A free slot is taken, or
                        // FindEmptyIndexBuffer is used if none is free, and the id is set before
                        // the buffer is added.
                        if (index == int.MinValue) {
                            index = buff_map.GetTotalFreeIndex(0);
                            if (index == int.MinValue) index = buff_map.FindEmptyIndexBuffer(0);
                            buff_map.SetMyID(id);
                        }
                        buff_map.AddBufferIndex(index, 0, 0, om, null);
                        si.Changed = false;
                        Data._SegmentRefresh++;
                    }
                    om.Render();
                }
            // Runs once per frame, after the nine segments have been used.
            buff_map.Timeouting();
            foreach (ObjBase ob in objects) ob.Render();
        }
    }
}
