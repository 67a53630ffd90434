/*
 * Models creatures on the map grid and the selection of one of them. Each Creature adds itself to
 * EngineCreature.Creatures and writes its ID into its cell's creId; MoveRel keeps creId in step by
 * clearing the old cell and claiming the new one. Orders reach the selected creature through
 * EngineCreature (set target, cancel, one-step move). ArchaEngine.AnimateCreatures then calls
 * Animate each tick, which steps one cell toward Cil and clears HaveAnyCil on arrival or when
 * blocked. CreatureObj is the billboard kept on the creature's cell, and EnvItem holds fog
 * settings.
 */
using System;
using System.Collections;
using System.Drawing;
using Microsoft.DirectX;
using Britetix.LorleTo;
using Britetix.LorleTo.Objects;

namespace Archamon {
    /// <summary>
    /// Bytost (clovek) naroda na mape.
    /// </summary>
    public class Creature {
        /// <summary>
        /// A shared counter: IDs start at 1 and rise with each creature, so 0 never names a
        /// creature in creId.
        /// </summary>
        private static int lastId = 0;

        public int ID, Nation, Type, X, Y;
        /// <summary>Co nese v ruce (TypeMaterial.Id, 0 = nic)</summary>
        public int Hand, HandTex;
        /// <summary>Cas prace v desetinach, zdravi a energie v %</summary>
        public int Cas, Zdr = 100, Energie = 100;
        /// <summary>Ukol (viz GetPraceText) a kam smeruje (1 = cil)</summary>
        public byte Task, TaskPtr;
        public Point Cil, Home;
        public bool HaveAnyCil;

        public Creature(int nation, int type, int x, int y) {
            ID = ++lastId;
            Nation = nation;
            Type = type;
            Mapa.GetOnlyMapXY(ref x, ref y);
            X = x;
            Y = y;
            // Overwrites creId without checking whether the cell is already taken.
            Data.mapa.GetMapItem(x, y).creId = ID;
            EngineCreature.Creatures.Add(this);
        }

        public void SetHand(int material) {
            Hand = material;
            // Material 0 means an empty hand and texture 0; otherwise the material's TextureId is
            // mapped through TexsBuffer.
            HandTex = material == 0 ? 0 : Data.TexsBuffer[TypeMaterials.GetTypeMaterial(material).TextureId];
        }

        /// <summary>Domov = nejblizsi budova vlastniho naroda</summary>
        public void FindMyHome() {
            // Picks the nearest building of the creature's own nation by 2D distance; with no such
            // building, Home is left as it was.
            float best = float.MaxValue;
            foreach (BuildItem b in Data.gameObj.builds) {
                float d = VXFces.GetLength2d(X, Y, b.X, b.Y);
                if (b.Nation == Nation && d < best) {
                    best = d;
                    Home = new Point(b.X, b.Y);
                }
            }
        }

        /// <summary>Presun na sousedni policko, je-li volne</summary>
        internal bool MoveRel(int dx, int dy) {
            int x = X + dx, y = Y + dy;
            // The target cell goes through GetOnlyMapXY before the free check.
            Mapa.GetOnlyMapXY(ref x, ref y);
            MapItem mi = Data.mapa.GetMapItem(x, y);
            // A cell that is not free refuses the move and leaves all state untouched.
            if (!mi.IsFree) return false;
            // The old cell is cleared before the new one is claimed, so only one cell holds the
            // ID.
            Data.mapa.GetMapItem(X, Y).creId = 0;
            mi.creId = ID;
            X = x;
            Y = y;
            return true;
        }

        /// <summary>Krok k cili; v cili u materialu (ukol 3) nabere material do ruky</summary>
        internal void Animate() {
            if (!HaveAnyCil) return;
            // Cas counts ticks while moving; Energie drops by 1 on every tenth tick (Cas 10, 20,
            // ...) and never below 0.
            Cas++;
            if (Cas % 10 == 0 && Energie > 0) Energie--;
            // Math.Sign gives at most one cell per axis, so diagonal steps happen, e.g. from (2,2)
            // toward (5,3) the first step is (+1,+1).
            int dx = Math.Sign(Cil.X - X), dy = Math.Sign(Cil.Y - Y);
            // Tries the diagonal, then horizontal only, then vertical only; if all three are
            // blocked, the target is dropped.
            if ((dx != 0 || dy != 0) && !MoveRel(dx, dy) && !MoveRel(dx, 0) && !MoveRel(0, dy)) HaveAnyCil = false;
            // The arrival check also runs after a blocked move, so standing on Cil always clears
            // HaveAnyCil.
            if (X == Cil.X && Y == Cil.Y) {
                HaveAnyCil = false;
                MapItem mi = Data.mapa.GetMapItem(X, Y);
                // With Task 3 on a material cell, the cell's objId (the material type) goes into
                // the hand.
                if (Task == 3 && EngineMap.IsMaterial(mi)) SetHand(mi.objId);
            }
        }

        /// <summary>
        /// Values 2 and above 3 fall to the default text.
        /// </summary>
        public static string GetPraceText(byte task) {
            switch (task) {
                case 0: return "bez práce";
                case 1: return "jde na místo";
                case 3: return "nese materiál";
                default: return "pracuje";
            }
        }
    }

    /// <summary>
    /// Bytosti a vybrana bytost.
    /// </summary>
    public class EngineCreature {
        internal static ArrayList Creatures = new ArrayList();
        public static Creature CreSelect;

        public static void InitEngineCreature() {
            CreSelect = null;
        }

        /// <summary>
        /// Linear search; an unknown id returns null, which SelectCreature passes on as clearing
        /// the selection.
        /// </summary>
        public static Creature GetCreature(int id) {
            foreach (Creature c in Creatures)
                if (c.ID == id) return c;
            return null;
        }

        public static void SelectCreature(Creature cre, ArchaEngine engine) {
            CreSelect = cre;
            // With a null engine, the selection changes but billboards are not refreshed.
            if (engine != null) engine.RefreshSelectedCreature();
        }

        public static void SelectCreature(int id, ArchaEngine engine) {
            SelectCreature(GetCreature(id), engine);
        }

        /// <summary>Nastavi cil (bod 1) vybrane bytosti</summary>
        public static void SetSelPtsXY(int pt, int x, int y) {
            if (CreSelect == null) return;
            Mapa.GetOnlyMapXY(ref x, ref y);
            // Setting a target does not change Task.
            CreSelect.Cil = new Point(x, y);
            CreSelect.HaveAnyCil = true;
        }

        /// <summary>Zrusi ukol vybrane bytosti</summary>
        public static void SelCre_NoTask() {
            if (CreSelect == null) return;
            CreSelect.Task = 0;
            CreSelect.TaskPtr = 0;
            CreSelect.HaveAnyCil = false;
        }

        /// <summary>Posune vybranou bytost o policko (na obsazene nejde)</summary>
        public static bool MoveSelCreRel(int dx, int dy) {
            // Returns false both when nothing is selected and when the cell is blocked.
            return CreSelect != null && CreSelect.MoveRel(dx, dy);
        }
    }

    /// <summary>
    /// Billboard bytosti ve scene; efekt barvy blika u vybrane bytosti.
    /// </summary>
    public class CreatureObj : ObjBill {
        public CreatureObj(Creature c, VXTexture tex)
            : base(tex, (c.X + 0.5f) * World.Unit, 0, (c.Y + 0.5f) * World.Unit, 0.5f, 1f) {
            MyId = c.ID;
        }

        public int GetEff() { return ColorEffs; }
        public void SetEff(int eff) { ColorEffs = eff; }
    }

    /// <summary>
    /// Prostredi oblasti mapy (mlha).
    /// </summary>
    public class EnvItem {
        public float MlhaVzdal = 80f, MlhaMasa = 0.02f;
        public Color MlhaColor = Color.FromArgb(22, 22, 42);

        /// <summary>
        /// MemberwiseClone copies all three fields; they are value types, so the clone does not
        /// share state with the original.
        /// </summary>
        public EnvItem Clone() { return (EnvItem)MemberwiseClone(); }
    }
}
