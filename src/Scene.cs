/*
 * Builds each of 25 game scenes (0 to 24) as Farseer bodies in Globals.world: four static walls,
 * static beams, one static target and dynamic crates, and draws them with their textures and the
 * early-scene help text. Each scene's layout lives in flat int tables where every record starts
 * with its scene number. The Seek methods walk those tables to the current scene's record, and
 * InitScene and Draw read fields at fixed offsets from it. The call order matters: Load must run
 * before InitScene because body sizes come from texture sizes. Set SceneIndex, then call InitScene
 * (or InitCrates to reset only the crates), then call Update and Draw each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

namespace SylaVio
{
    /// <summary>
    /// Every member is static, so there is one shared scene at a time, and switching scenes
    /// replaces the bodies stored in these fields.
    /// </summary>
    internal class Scene
    {
        /// <summary>
        /// Wall bodies in the order left, right, top, bottom, matching m_objBorderPos.
        /// CreateBorders replaces them, and KillMe disposes and clears them.
        /// </summary>
        private static Body[] m_objBorderBody = new Body[4];
        /// <summary>
        /// Wall centres in meters, made by dividing pixel coordinates by Globals.MeterInPixels.
        /// Farseer rectangles are centred on the position they are given, so each wall straddles
        /// its point.
        /// </summary>
        private static Vector2[] m_objBorderPos = new Vector2[4];

        /// <summary>
        /// Milliseconds since SceneIndex was last set, accumulated by Update. Draw shows the help
        /// text of scenes 0 to 3 only while this is below 5000.
        /// </summary>
        private static int m_nTextTime = 0;

        /// <summary>
        /// Content names under Beams for the 18 beam textures. A beam index in m_nBeamSpecs selects
        /// the texture here and the same slot in m_fRestitution and m_fFriction, so all three
        /// tables must keep the same length and order.
        /// </summary>
        private static string[] m_strBeamNames = {
            ////// Plastic
            "Plastic1",     // Index 0 in beam table
            "Plastic2",
            "Plastic3",
            ////// Steel
            "Steel1",       // Index 3 in beam table
            "Steel2",
            "Steel3",
            ////// Wooden
            "Wood1",        // Index 6 in beam table
            "Wood2",
            "Wood3",
            ////// Plastic
            "Plastic1v",    // Index 9 in beam table
            "Plastic2v",    
            "Plastic3v",    
            ////// Steel
            "Steel1v",      // Index 12 in beam table
            "Steel2v",      
            "Steel3v",      
            ////// Wooden
            "Wood1v",       // Index 15 in beam table
            "Wood2v",       
            "Wood3v"
        };

        //// Per scene: scene index, quantity of beams, then beam index, x offset, y offset for each beam
        private static int[] m_nBeamSpecs = {
            //// Scene 0
            0, 0,
            //// Scene 1
            1, 3,
            0, 150, 150,
            3, 400, 150,
            6, 650, 150,
            //// Scene 2
            2, 2,
            12, 500, 200,
            0, 400, 225,
            //// Scene 3
            3, 4,
            12, 500, 576,
            12, 500, 200,
            4, 600, 500,
            6, 300, 450,
            //// Scene 4
            4, 3,
            15, 175, 200,
            2, 200, 200,
            13, 800, 576,
            //// Scene 5
            5, 5,
            12, 500, 576,
            12, 500, 200,
            12, 550, 576,
            12, 550, 200,
            13, 750, 450,
            //// Scene 6
            6, 6,
            15, 700, 576,
            15, 700, 200,
            15, 750, 576,
            15, 750, 200,
            4, 200, 525,
            4, 200, 75,
            //// Scene 7
            7, 4,
            3, 500, 300,
            3, 500, 400,
            9, 700, 576,
            10, 700, 300,
            //// Scene 8
            8, 0,
            //// Scene 9
            9, 2,
            5, 624, 425,
            5, 624, 200,
            //// Scene 10
            10, 4,
            9, 400, 200,
            1, 400, 225,
            9, 675, 200,
            0, 824, 225,
            //// Scene 11
            11, 3,
            7, 524, 400,
            6, 824, 200,
            15, 824, 400,
            //// Scene 12
            12, 1,
            5, 624, 220,
            //// Scene 13
            13, 6,
            15, 250, 200,
            6, 525, 100,
            15, 800, 200,
            15, 200, 576,
            8, 225, 376,
            8, 625, 376,
            //// Scene 14
            14, 3,
            9, 624, 450,
            9, 824, 576,
            2, 624, 250,
            //// Scene 15
            15, 3,
            14, 500, 400,
            7, 500, 425,
            6, 824, 200,
            //// Scene 16
            16, 5,
            0, 400, 100,
            0, 400, 200,
            0, 400, 300,
            0, 400, 400,
            0, 400, 500,
            //// Scene 17
            17, 4,
            14, 800, 400,
            3, 700, 425,
            3, 500, 325,
            3, 300, 200,
            //// Scene 18
            18, 4,
            8, 624, 50,
            6, 824, 400,
            15, 624, 250,
            15, 824, 400,
            //// Scene 19
            19, 3,
            5, 624, 400,
            17, 600, 400,
            17, 500, 400,
            //// Scene 20
            20, 3,
            17, 700, 400,
            17, 800, 400,
            6, 500, 400,
            //// Scene 21
            21, 2,
            15, 824, 576,
            6, 824, 300,
            //// Scene 22
            22, 3,
            2, 474, 425,
            11, 550, 400,
            0, 575, 200,
            //// Scene 23
            23, 5,
            12, 700, 576,
            12, 700, 200,
            5, 300, 200,
            5, 300, 500,
            12, 300, 400,
            //// Scene 24
            24, 2,
            12, 400, 576,
            14, 500, 400
        };

        /// <summary>
        /// Only gates drawing of the target sprite. The target body exists whether this is true or
        /// false, and InitScene resets it to true.
        /// </summary>
        private static bool m_bTargetDisplayed = true;

        //// Crates
        private static Texture2D[] m_objCrates = new Texture2D[4];
        //// Per scene: scene index, quantity of crates, then crate index, x offset, y offset for each crate
        private static int[] m_nCrateSpecs = {
            //// Scene 0
            0, 0,
            //// Scene 1
            1, 0,
            //// Scene 2
            2, 3,
            0, 475, 285,
            1, 475, 350,
            2, 475, 535,
            //// Scene 3
            3, 2,
            1, 482, 300,
            2, 482, 390,
            //// Scene 4
            4, 0,
            //// Scene 5
            5, 0,
            //// Scene 6
            6, 2,
            0, 712, 250,
            1, 712, 300,
            //// Scene 7
            7, 0,
            //// Scene 8
            8, 9,
            0, 400, 100,
            1, 400, 160,
            2, 400, 220,
            0, 400, 280,
            1, 400, 340,
            2, 400, 400,
            0, 400, 460,
            1, 400, 520,
            2, 400, 580,
            //// Scene 9
            9, 10,
            0, 400, 100,
            1, 400, 160,
            2, 400, 220,
            0, 400, 280,
            1, 400, 340,
            2, 400, 400,
            0, 400, 460,
            1, 624, 260,
            0, 624, 320,
            1, 624, 380,
            //// Scene 10
            10, 11,
            0, 400, 285,
            1, 470, 285,
            2, 540, 285,
            0, 610, 285,
            1, 435, 345,
            2, 505, 345,
            0, 575, 345,
            1, 470, 405,
            2, 540, 405,
            0, 505, 465,
            0, 505, 525,
            //// Scene 11
            11, 2,
            1, 524, 460,
            2, 524, 520,
            //// Scene 12
            12, 11,
            0, 400, 100,
            1, 400, 160,
            2, 400, 220,
            0, 400, 280,
            1, 400, 340,
            2, 400, 400,
            0, 400, 460,
            1, 624, 260,
            1, 624, 60,
            2, 624, 120,
            1, 624, 180,
            //// Scene 13
            13, 0,
            //// Scene 14
            14, 2,
            0, 604, 510,
            1, 604, 570,
            //// Scene 15
            15, 0,
            //// Scene 16
            16, 6,
            0, 500, 50,
            0, 500, 150,
            1, 500, 250,
            1, 500, 350,
            2, 500, 450,
            2, 500, 550,
            //// Scene 17
            17, 0,
            //// Scene 18
            18, 0,
            //// Scene 19
            19, 0,
            //// Scene 20
            20, 5,
            1, 200, 500,
            2, 275, 350,
            0, 400, 400,
            1, 400, 570,
            0, 260, 200,
            //// Scene 21
            21, 10,
            1, 300, 200,
            0, 275, 450,
            0, 400, 400,
            1, 410, 570,
            0, 390, 460,
            1, 400, 200,
            0, 150, 450,
            0, 550, 120,
            1, 410, 420,
            0, 190, 100,
            //// Scene 22
            22, 0,
            //// Scene 23
            23, 1,
            1, 500, 460,
            //// Scene 24
            24, 8,
            0, 650, 60,
            1, 650, 125,
            1, 650, 190,
            0, 650, 255,
            2, 800, 60,
            0, 800, 125,
            1, 800, 190,
            2, 800, 255
        };

        /// <summary>
        /// Allocated in Load with one slot per entry of m_strBeamNames, so it is null until Load
        /// runs.
        /// </summary>
        private static Texture2D[] m_objBeams;
        /// <summary>
        /// Target textures. The texture index in a target record picks one, and its width and
        /// height set both the target body size and the drawn rectangle.
        /// </summary>
        private static Texture2D[] m_objTarget = new Texture2D[4];
        /// <summary>
        /// Top-left pixel of the target, copied from the target record by InitScene. Unlike beam
        /// and crate offsets, it is used as is, with no 128/648 conversion.
        /// </summary>
        private static int m_nTargetX = 1109;
        private static int m_nTargetY = 524;
        /// <summary>
        /// Offset in m_nBeamSpecs of the current scene's record, pointing at its scene-number slot.
        /// SeekToBeamStart sets it, and InitScene and Draw read the count and beam triples relative
        /// to it.
        /// </summary>
        private static int m_nBeamSpecIndex;
        /// <summary>
        /// Offset in m_nCrateSpecs of the current scene's record, set by SeekToCrateStart and read
        /// by InitScene and InitCrates.
        /// </summary>
        private static int m_nCrateSpecIndex;
        //// Per scene: scene index, target texture index, x, y
        private static int[] m_nTargetSpecs = {
            //// Scene 0
            0, 0, 1109, 424,
            //// Scene 1
            1, 0, 1109, 374,
            //// Scene 2
            2, 0, 1109, 524,
            //// Scene 3
            3, 0, 1109, 524,
            //// Scene 4
            4, 0, 1109, 524,
            //// Scene 5
            5, 0, 1109, 524,
            //// Scene 6
            6, 0, 1109, 324,
            //// Scene 7
            7, 0, 1109, 524,
            //// Scene 8
            8, 0, 1109, 524,
            //// Scene 9
            9, 0, 1109, 324,
            //// Scene 10
            10, 0, 1109, 524,
            //// Scene 11
            11, 0, 1109, 324,
            //// Scene 12
            12, 0, 1109, 524,
            //// Scene 13
            13, 0, 1109, 424,
            //// Scene 14
            14, 0, 1109, 174,
            //// Scene 15
            15, 0, 1109, 524,
            //// Scene 16
            16, 0, 1109, 424,
            //// Scene 17
            17, 0, 1109, 524,
            //// Scene 18
            18, 0, 1109, 374,
            //// Scene 19
            19, 0, 684, 524,
            //// Scene 20
            20, 0, 884, 524,
            //// Scene 21
            21, 0, 1109, 174,
            //// Scene 22
            22, 0, 709, 524,
            //// Scene 23
            23, 0, 709, 524,
            //// Scene 24
            24, 0, 1109, 374
        };

        /// <summary>
        /// Background textures loaded as background1 to background4. Each scene picks one through
        /// m_nBackgroundIndex.
        /// </summary>
        private static Texture2D[] m_objBackgrounds = new Texture2D[4];
        /// <summary>
        /// Indexed directly by scene number rather than searched. Each value from 0 to 3 selects a
        /// texture in m_objBackgrounds, and there are entries for scene numbers 0 to 47.
        /// </summary>
        private static int[] m_nBackgroundIndex = new int[] {
            0,              //// Scene 0
            1,              //// Scene 1
            2,              //// Scene 2
            3,              //// Scene 3
            1,              //// Scene 4
            2,              //// Scene 5
            3,              //// Scene 6
            0,              //// Scene 7
            2,              //// Scene 8
            3,              //// Scene 9
            0,              //// Scene 10
            1,              //// Scene 11
            3,              //// Scene 12
            0,              //// Scene 13
            1,              //// Scene 14
            2,              //// Scene 15
            0,              //// Scene 16
            1,              //// Scene 17
            2,              //// Scene 18
            3,              //// Scene 19
            1,              //// Scene 20
            2,              //// Scene 21
            3,              //// Scene 22
            0,              //// Scene 23
            2,              //// Scene 24
            3,              //// Scene 25
            0,              //// Scene 26
            1,              //// Scene 27
            3,              //// Scene 28
            0,              //// Scene 29
            1,              //// Scene 30
            2,              //// Scene 31
            0,              //// Scene 32
            1,              //// Scene 33
            2,              //// Scene 34
            3,              //// Scene 35
            1,              //// Scene 36
            2,              //// Scene 37
            3,              //// Scene 38
            0,              //// Scene 39
            2,              //// Scene 40
            3,              //// Scene 41
            0,              //// Scene 42
            1,              //// Scene 43
            3,              //// Scene 44
            0,              //// Scene 45
            1,              //// Scene 46
            2               //// Scene 47
        };

        /// <summary>
        /// One static body per beam of the current scene, in the same order as the beam triples.
        /// Draw pairs m_objBodies[nI] with the nI-th triple to place each beam sprite.
        /// </summary>
        private static Body[] m_objBodies;
        /// <summary>
        /// Dynamic crate bodies, parallel to the triples in m_nActiveCrates. Null when the current
        /// scene has no crates.
        /// </summary>
        private static Body[] m_objCrateBodies;

        /// <summary>
        /// Flat triples of crate texture index and the top-left x and y in pixels at creation, so
        /// its length divided by 3 is the crate count. Draw uses only the texture index; the live
        /// position comes from the matching body.
        /// </summary>
        private static int[] m_nActiveCrates;

        /// <summary>
        /// Static body for the current scene's target, in collision category Cat3. InitScene
        /// disposes and recreates it.
        /// </summary>
        private static Body m_objTargetBody;
        /// <summary>
        /// Offset of the current scene's record in the target table. Records are 4 values long, so
        /// it is always a multiple of 4.
        /// </summary>
        private static int m_nTargetSpecIndex;

        /// <summary>
        /// The InitScene and Seek methods return early for values of 25 or more, since the layout
        /// tables only hold scenes 0 to 24.
        /// </summary>
        private static int m_nSceneIndex = 0;

        /// <summary>
        /// Bounce applied to each beam body by InitScene, indexed by beam texture index. Every
        /// entry is currently 0.4.
        /// </summary>
        private static float[] m_fRestitution = {
            //// Plastic
            0.4f,           // Index 0 in beam restitution table
            0.4f,
            0.4f,           // Index 2 in beam restitution table
            //// Steel
            0.4f,           // Index 3 in beam restitution table
            0.4f,
            0.4f,           // Index 5 in beam restitution table
            //// Wooden
            0.4f,           // Index 6 in beam restitution table
            0.4f,
            0.4f,           // Index 8 in beam restitution table
            //// Plastic Vertical
            0.4f,           // Index 9 in beam restitution table
            0.4f,
            0.4f,
            //// Steel Vertical
            0.4f,           // Index 12 in beam restitution table
            0.4f,
            0.4f,
            //// Wooden Vertical
            0.4f,           // Index 15 in beam restitution table
            0.4f,
            0.4f            // Index 17 in beam restitution table
        };

        /// <summary>
        /// Surface friction applied to each beam body by InitScene, indexed by beam texture index.
        /// </summary>
        private static float[] m_fFriction = {
            //// Plastic
            0.2f,           // Index 0 in beam friction table
            0.2f,
            0.2f,           // Index 2 in beam friction table
            //// Steel
            0.2f,           // Index 3 in beam friction table
            0.2f,
            0.2f,           // Index 5 in beam friction table
            //// Wooden
            1f,           // Index 6 in beam friction table
            1f,
            1f,           // Index 8 in beam friction table
            //// Plastic Vertical
            5f,           // Index 9 in beam friction table
            5f,
            5f,
            //// Steel Vertical
            0.2f,           // Index 12 in beam friction table
            0.2f,
            0.2f,
            //// Wooden Vertical
            1f,           // Index 15 in beam friction table
            1f,
            1f           // Index 17 in beam friction table
        };

        public static void KillAllObjects()
        {
        }

        /// <summary>
        /// Builds four static walls around the play area, disposing the walls from any earlier call
        /// first. InitScene calls it on every scene start.
        /// </summary>
        public static void CreateBorders()
        {
            // The left and top walls share the same centre point. The left wall is a tall thin box
            // and the top a wide flat box, so they extend in different directions from it.
            m_objBorderPos[0] = new Vector2(118f / Globals.MeterInPixels, 62f / Globals.MeterInPixels); // Left
            m_objBorderPos[1] = new Vector2(1172f / Globals.MeterInPixels, 62f / Globals.MeterInPixels); // Right
            m_objBorderPos[2] = new Vector2(118f / Globals.MeterInPixels, 62f / Globals.MeterInPixels); // Top
            m_objBorderPos[3] = new Vector2(118f / Globals.MeterInPixels, 658f / Globals.MeterInPixels); // Bottom

            //// If already created call destroy first
            for (int nI = 0; nI < 4; nI++)
            {
                // Entries are disposed but not nulled here, because every slot is reassigned just
                // below.
                if( m_objBorderBody[nI] != null )
                {
                    m_objBorderBody[nI].Dispose();
                }
            }

            // Worked example: the left wall is 10 px wide and 1440 px tall, centred at pixel (118,
            // 62), so it spans y from -658 to 782. The right wall is the same box at x 1172.
            m_objBorderBody[0] = BodyFactory.CreateRectangle(Globals.world,
                10f / Globals.MeterInPixels, 1440f / Globals.MeterInPixels, 1f,
                m_objBorderPos[0]); // Left
            m_objBorderBody[1] = BodyFactory.CreateRectangle(Globals.world,
                10f / Globals.MeterInPixels, 1440f / Globals.MeterInPixels, 1f,
                m_objBorderPos[1]); // Right
            // The top and bottom walls are 2560 px wide centred at x 118, spanning x from -1162 to
            // 1398, at y 62 and y 658 respectively.
            m_objBorderBody[2] = BodyFactory.CreateRectangle(Globals.world,
                2560f / Globals.MeterInPixels, 10f / Globals.MeterInPixels,
                1f, m_objBorderPos[2]); // Top
            m_objBorderBody[3] = BodyFactory.CreateRectangle(Globals.world,
                2560f / Globals.MeterInPixels, 10f / Globals.MeterInPixels,
                1f, m_objBorderPos[3]); // Bottom

            // The walls share category Cat2 with beams and crates, and have no bounce and friction
            // 0.5.
            for (int nI = 0; nI < m_objBorderBody.Length; nI++)
            {
                m_objBorderBody[nI].IsStatic = true;
                m_objBorderBody[nI].Restitution = 0;
                m_objBorderBody[nI].Friction = 0.5f;
                m_objBorderBody[nI].CollisionCategories = Category.Cat2;
            }
        }

        /// <summary>
        /// Disposes and clears the walls and beam bodies. The target and crate bodies are left for
        /// InitScene or InitCrates to replace. The null checks let it run twice, or before any
        /// scene was built.
        /// </summary>
        public static void KillMe()
        {
            for (int nI = 0; nI < 4; nI++)
            {
                if( m_objBorderBody[nI] != null )
                {
                    m_objBorderBody[nI].Dispose();
                    m_objBorderBody[nI] = null;
                }
            }

            // m_objBodies is null until the first InitScene.
            if( m_objBodies != null )
            {
                for (int nI = 0; nI < m_objBodies.Length; nI++)
                {
                    if (m_objBodies[nI] != null)
                    {
                        m_objBodies[nI].Dispose();
                        m_objBodies[nI] = null;
                    }
                }
            }
        }

        /**************************
         * Initialize scene
         *************************/
        public static void InitScene()
        {
            // At scene 25 or above nothing is rebuilt, and the bodies of the previous scene stay
            // in the world.
            if (m_nSceneIndex >= 25)
            {
                return;
            }

            m_bTargetDisplayed = true;
            CreateBorders();   

            // Locates this scene's beam record; the slot after the scene number holds its beam
            // count.
            SeekToBeamStart();
            int nQty = m_nBeamSpecs[m_nBeamSpecIndex + 1];

            // Old beam bodies are disposed before the array holding them is replaced, since only
            // this array references them.
            if (m_objBodies != null)
            {
                for (int nI = 0; nI < m_objBodies.Length; nI++)
                {
                    if (m_objBodies[nI] != null)
                    {
                        m_objBodies[nI].Dispose();
                    }
                }
            }

            // A count of 0, as in scenes 0 and 8, gives an empty array, and the loop below and
            // Draw's beam loop then do nothing.
            m_objBodies = new Body[nQty];

            for (int nI = 0; nI < nQty; nI++)
            {
                // The nI-th beam's triple starts at offset 2 + 3*nI past the record start and
                // holds the texture index, x and y.
                int nIndex = m_nBeamSpecs[m_nBeamSpecIndex + 2 + (nI * 3)];
                int nWidth = m_objBeams[nIndex].Width;
                int nHeight = m_objBeams[nIndex].Height;
                // Spec x is measured right from pixel 128 and spec y upward from pixel 648, giving
                // a screen top-left corner. Example: scene 1's first beam (0, 150, 150) gets its
                // top-left at (278, 498).
                int nX = 128 + m_nBeamSpecs[m_nBeamSpecIndex + 3 + (nI * 3)];
                int nY = 648 - m_nBeamSpecs[m_nBeamSpecIndex + 4 + (nI * 3)];

                // The body centre is the top-left corner plus half the texture size. nWidth / 2
                // and nHeight / 2 are integer divisions, so odd sizes lose half a pixel before the
                // conversion to meters.
                m_objBodies[nI] = BodyFactory.CreateRectangle(Globals.world, nWidth / Globals.MeterInPixels, nHeight / Globals.MeterInPixels, 1f,
                    new Vector2((nX + nWidth / 2) / Globals.MeterInPixels, (nY + nHeight / 2) / Globals.MeterInPixels));
                // Beams never move, and take their bounce and friction from the tables at the same
                // texture index.
                m_objBodies[nI].IsStatic = true;
                m_objBodies[nI].Restitution = m_fRestitution[nIndex]; // Adjust Added bounce amount 0.9 = 90 %
                m_objBodies[nI].Friction = m_fFriction[nIndex];
                m_objBodies[nI].CollisionCategories = Category.Cat2;
            }
            
            // The previous scene's target body is disposed before a new one is made.
            if (m_objTargetBody != null)
            {
                m_objTargetBody.Dispose();
            }

            // The target texture index and position come from this scene's 4-value record. Every
            // record currently uses texture 0.
            SeekToTargetStart();
            m_nTargetX = m_nTargetSpecs[m_nTargetSpecIndex + 2];
            m_nTargetY = m_nTargetSpecs[m_nTargetSpecIndex + 3];
            int nTWidth = m_objTarget[m_nTargetSpecs[m_nTargetSpecIndex + 1]].Width;
            int nTHeight = m_objTarget[m_nTargetSpecs[m_nTargetSpecIndex + 1]].Height;

            // Unlike beams, the target centre is derived straight from its stored top-left pixel,
            // with no 128/648 offsets.
            m_objTargetBody = BodyFactory.CreateRectangle(Globals.world, nTWidth / Globals.MeterInPixels, nTHeight / Globals.MeterInPixels, 1f,
                new Vector2((m_nTargetX + nTWidth / 2) / Globals.MeterInPixels, (m_nTargetY + nTHeight / 2) / Globals.MeterInPixels));
            m_objTargetBody.IsStatic = true;
            m_objTargetBody.Restitution = 0;
            m_objTargetBody.Friction = 0;
            // Cat3 sets the target apart from the Cat2 walls, beams and crates.
            m_objTargetBody.CollisionCategories = Category.Cat3;

            ////// If scene already has crates, destroy old and create new ones.
            if (m_objCrateBodies != null && m_objCrateBodies.Length > 0)
            {
                // Entries are not null-checked here, because whenever this array exists the
                // creation loop below has filled every slot.
                for (int nI = 0; nI < m_objCrateBodies.Length; nI++)
                {
                    m_objCrateBodies[nI].Dispose();                    
                }
            }
            // Left null when the new scene has no crates, and m_nActiveCrates likewise. Draw tests
            // m_nActiveCrates before reading crate bodies.
            m_objCrateBodies = null;
            SeekToCrateStart();

            nQty = m_nCrateSpecs[m_nCrateSpecIndex + 1];
            m_nActiveCrates = null;
            if (nQty > 0)
            {
                m_nActiveCrates = new int[nQty * 3];
                m_objCrateBodies = new Body[nQty];

                for (int nI = 0; nI < nQty; nI++)
                {
                    // Crate triples use the same layout and 128/648 conversion as beams. Example:
                    // scene 2's first crate (0, 475, 285) gets its top-left at (603, 363).
                    int nIndex = m_nCrateSpecs[m_nCrateSpecIndex + 2 + (nI * 3)];
                    int nWidth = m_objCrates[nIndex].Width;
                    int nHeight = m_objCrates[nIndex].Height;
                    int nX = 128 + m_nCrateSpecs[m_nCrateSpecIndex + 3 + (nI * 3)];
                    int nY = 648 - m_nCrateSpecs[m_nCrateSpecIndex + 4 + (nI * 3)];

                    m_objCrateBodies[nI] = BodyFactory.CreateRectangle(Globals.world, nWidth / Globals.MeterInPixels, nHeight / Globals.MeterInPixels, 1f,
                        new Vector2((nX + nWidth / 2) / Globals.MeterInPixels, (nY + nHeight / 2) / Globals.MeterInPixels));

                    // Crates are dynamic, so gravity and collisions move and turn them, and Draw
                    // follows their position and rotation.
                    m_objCrateBodies[nI].IsStatic = false;
                    m_objCrateBodies[nI].Restitution = 0.0f; // Deflection amount when hit
                    m_objCrateBodies[nI].Friction = 0.3f;
                    m_objCrateBodies[nI].CollisionCategories = Category.Cat2;

                    // Records the texture and starting corner per crate in the same slot order as
                    // m_objCrateBodies.
                    m_nActiveCrates[nI*3] = nIndex;
                    m_nActiveCrates[nI*3+1] = nX; 
                    m_nActiveCrates[nI*3+2] = nY; 
                }
            }
        }

        /**********************************
        * Initialize crate only
        *********************************/
        public static void InitCrates()
        {
            // Rebuilds only the crates of the current scene from their table positions, leaving
            // walls, beams and target as they are. At scene 25 or above, SeekToCrateStart returns
            // early and the previous offset is reused.
            SeekToCrateStart();

            if (m_objCrateBodies != null)
            {
                for (int nI = 0; nI < m_objCrateBodies.Length; nI++)
                {
                    // Unlike the loop in InitScene, this checks each entry for null before
                    // disposing it.
                    if (m_objCrateBodies[nI] != null)
                    {
                        m_objCrateBodies[nI].Dispose();
                    }
                }
            }
            m_objCrateBodies = null;

            // Same crate creation as in InitScene: dynamic bodies with no bounce, friction 0.3 and
            // category Cat2, with the triples recorded for Draw.
            int nQty = m_nCrateSpecs[m_nCrateSpecIndex + 1];
            m_nActiveCrates = null;

            if (nQty > 0)
            {
                m_nActiveCrates = new int[nQty * 3];
                m_objCrateBodies = new Body[nQty];

                for (int nI = 0; nI < nQty; nI++)
                {
                    int nIndex = m_nCrateSpecs[m_nCrateSpecIndex + 2 + (nI * 3)];
                    int nWidth = m_objCrates[nIndex].Width;
                    int nHeight = m_objCrates[nIndex].Height;
                    int nX = 128 + m_nCrateSpecs[m_nCrateSpecIndex + 3 + (nI * 3)];
                    int nY = 648 - m_nCrateSpecs[m_nCrateSpecIndex + 4 + (nI * 3)];

                    m_objCrateBodies[nI] = BodyFactory.CreateRectangle(Globals.world, nWidth / Globals.MeterInPixels, nHeight / Globals.MeterInPixels, 1f,
                        new Vector2((nX + nWidth / 2) / Globals.MeterInPixels, (nY + nHeight / 2) / Globals.MeterInPixels));

                    m_objCrateBodies[nI].IsStatic = false;
                    m_objCrateBodies[nI].Restitution = 0.0f; // Deflection amount when hit
                    m_objCrateBodies[nI].Friction = 0.3f;
                    m_objCrateBodies[nI].CollisionCategories = Category.Cat2;

                    m_nActiveCrates[nI * 3] = nIndex;
                    m_nActiveCrates[nI * 3 + 1] = nX;
                    m_nActiveCrates[nI * 3 + 2] = nY;
                }
            }
        }

        /// <summary>
        /// Exposes the timer that gates help text, so callers can read or restart it.
        /// </summary>
        public  static int TextTime
        {
            get { return m_nTextTime; }
            set { m_nTextTime = value; }
        }

        /// <summary>
        /// Callers can hide the target sprite through this. The target body is unaffected.
        /// </summary>
        public static bool TargetDisplayed
        {
            get { return m_bTargetDisplayed; }
            set { m_bTargetDisplayed = value; }
        }

        /// <summary>
        /// Setting the scene re-seeks only the beam record and restarts the help-text timer. Target
        /// and crate offsets and all bodies change only when InitScene runs.
        /// </summary>
        public static int SceneIndex
        {
            get { return m_nSceneIndex; }
            set 
            {
                m_nSceneIndex = value;
                SeekToBeamStart();
                m_nTextTime = 0;
            }
        }

        /// <summary>
        /// Milliseconds is the millisecond component of the elapsed TimeSpan, so a 16.7 ms frame
        /// adds 16.
        /// </summary>
        public static void Update(GameTime gameTime)
        {
            m_nTextTime += gameTime.ElapsedGameTime.Milliseconds;
        }

        /******
         * Release all asset data
         *******/
        public static void Unload()
        {
            // Needs Load to have run first, because m_objBeams is allocated there with the same
            // length as m_strBeamNames. Background textures are not cleared here.
            for (int nI = 0; nI < m_strBeamNames.Length; nI++)
            {
                m_objBeams[nI] = null;
            }

            for (int nI = 0; nI < m_objTarget.Length; nI++)
            {
                m_objTarget[nI] = null;
            }

            for (int nI = 0; nI < m_objCrates.Length; nI++)
            {
                m_objCrates[nI] = null;
            }
        }

        /*********
         * Load all asset data
         *******/
        public static void Load(ContentManager contentManager)
        {
            // Must run before InitScene and Draw, because body sizes are read from these textures'
            // Width and Height.
            m_objBeams = new Texture2D[m_strBeamNames.Length];
            for (int nI = 0; nI < m_strBeamNames.Length; nI++)
            {
                // Example: index 3 loads "Beams\\Steel1".
                m_objBeams[nI] =  contentManager.Load<Texture2D>("Beams\\" + m_strBeamNames[nI]);
            }

            for (int nI = 0; nI < m_objBackgrounds.Length; nI++)
            {
                // Asset numbers start at 1, so slot 0 loads "Backgrounds\\background1" and slot 3
                // loads "Backgrounds\\background4". Targets and crates follow the same pattern.
                m_objBackgrounds[nI] = contentManager.Load<Texture2D>("Backgrounds\\background" + (nI + 1));
            }

            for (int nI = 0; nI < m_objTarget.Length; nI++)
            {
                m_objTarget[nI] = contentManager.Load<Texture2D>("Targets\\Target" + (nI + 1));
            }

            for (int nI = 0; nI < m_objCrates.Length; nI++)
            {
                m_objCrates[nI] = contentManager.Load<Texture2D>("Crates\\Crate" + (nI + 1));
            }
        }

        /*******
         * Search in the m_nTargetSpecs table for scene index
         *      Value will be either: 0, 4, 8, 12, 16, 20 ...
         * Set m_nTargetSpecIndex to array index of target
         *      Can then be used with m_nTargetSpecs[m_nTargetSpecIndex + 1] to determine target texture,
         *      and m_nTargetSpecs[m_nTargetSpecIndex + 2] to determine x,
         *      and m_nTargetSpecs[m_nTargetSpecIndex + 3] to determine y
         * If scene index is greater than or equal to 25, no more target text to be searched for.
         *******/
        public static void SeekToTargetStart()
        {
            if (m_nSceneIndex >= 25)
            {
                return;
            }

            // Example: for scene 3 the walk stops at offset 12. If no record matches, the offset
            // ends at the table length of 100, and reading fields after it would go past the
            // array.
            m_nTargetSpecIndex = 0;
            while (m_nTargetSpecIndex < m_nTargetSpecs.Length && m_nTargetSpecs[m_nTargetSpecIndex] != m_nSceneIndex)
            {
                m_nTargetSpecIndex += 4;
            }
        }

        /*******
         * Search in the m_nBeamSpecs table for scene index
         * set m_nBeamSpecIndex to array index of first beam.
         * can then be used with m_nBeamSpecs[m_nBeamSpecIndex + 1] to determine quantity of beams,
         * and m_nBeamSpecs[m_nBeamSpecIndex + 2] to determine index in m_strBeamNames table
         *     and m_nBeamSpecs[m_nBeamSpecIndex + 3] to determine x and m_nBeamSpecs[m_nBeamSpecIndex + 4] to determine y.
         * after inspecting beam information, can add to m_nBeamSpecIndex m_nBeamSpecs[m_nBeamSpecIndex + 1]*3+2 to get
         *     to next scene. Adding the 2 compensates for the scene index and beam quantity
         * If scene index is greater than or equal to 25, no more beam text to be searched for.
         *******/
        public static void SeekToBeamStart()
        {
            if (m_nSceneIndex >= 25)
            {
                return;
            }

            // Records vary in length, so each step skips the scene number and count plus three
            // values per beam. Example: scene 0 has 0 beams, so scene 1 starts at offset 2; scene
            // 1 has 3 beams, so scene 2 starts at offset 13.
            m_nBeamSpecIndex = 0;
            while (m_nBeamSpecIndex < m_nBeamSpecs.Length && m_nBeamSpecs[m_nBeamSpecIndex] != m_nSceneIndex)
            {
                // The walk depends on every record's count matching its number of triples. One
                // wrong count shifts the offset for every later scene.
                int nQty = m_nBeamSpecs[m_nBeamSpecIndex+1];
                m_nBeamSpecIndex += nQty * 3+2;
            }
        }

        /*******
         * Search in the m_nCrateSpecs table for scene index
         *******/
        public static void SeekToCrateStart()
        {
            if (m_nSceneIndex >= 25)
            {
                return;
            }

            // The walk is the same as in SeekToBeamStart. Example: scenes 0 and 1 have no crates,
            // so scene 2 starts at offset 4, and its 3 crates move scene 3 to offset 15.
            m_nCrateSpecIndex = 0;
            while (m_nCrateSpecIndex < m_nCrateSpecs.Length && m_nCrateSpecs[m_nCrateSpecIndex] != m_nSceneIndex)
            {
                int nQty = m_nCrateSpecs[m_nCrateSpecIndex + 1];
                m_nCrateSpecIndex += nQty * 3 + 2;
            }
        }

        /********
         * Draw text and effects based on the current scene
         *******/
        public static void Draw(SpriteBatch spriteBatch)
        {
            // Background
            spriteBatch.Draw( m_objBackgrounds[ m_nBackgroundIndex[m_nSceneIndex] ],
                                new Rectangle(0, 0, m_objBackgrounds[m_nBackgroundIndex[m_nSceneIndex]].Width, m_objBackgrounds[m_nBackgroundIndex[m_nSceneIndex]].Height),
                                Color.White);

             // Platforms
            int nQty = m_nBeamSpecs[m_nBeamSpecIndex + 1];

            // Reads the current beam record and m_objBodies in matching order, so InitScene must
            // have built the current scene first.
            for (int nI = 0; nI < nQty; nI++)
            {
               int nIndex = m_nBeamSpecs[m_nBeamSpecIndex + 2 + (nI * 3)];
                // The body position in meters times MeterInPixels is the beam's centre in pixels.
                // With the origin at the texture centre, the sprite sits on the body, with no
                // rotation since beams are static.
                Vector2 position = m_objBodies[nI].Position * Globals.MeterInPixels;
                int nWidth = m_objBeams[nIndex].Width;
                int nHeight = m_objBeams[nIndex].Height;
                Vector2 origin = new Vector2(nWidth / 2f, nHeight / 2f);                
                spriteBatch.Draw(m_objBeams[nIndex], position, null, Color.White, 0f, origin, 1f, SpriteEffects.None, 0);
            }

            ////// Target
            int nTWidth = m_objTarget[m_nTargetSpecs[m_nTargetSpecIndex + 1]].Width;
            // The target texture index comes from the record found by SeekToTargetStart in
            // InitScene.
            int nTHeight = m_objTarget[m_nTargetSpecs[m_nTargetSpecIndex + 1]].Height;


            if (m_bTargetDisplayed == true)
            {
                // Drawn at the stored top-left pixel with the texture's own size, the same values
                // InitScene used to size and place the target body.
                spriteBatch.Draw(m_objTarget[m_nTargetSpecs[m_nTargetSpecIndex + 1]], new Rectangle(m_nTargetX, m_nTargetY, nTWidth, nTHeight), Color.White);
            }

            ////// Crates
            if (m_nActiveCrates != null)
            {
                // The crate count is the number of triples in m_nActiveCrates.
                for (int nI = 0; nI < m_nActiveCrates.Length / 3; nI++)
                {
                    int nCrateIndex = m_nActiveCrates[nI * 3];
                    // Crate sprites follow their moving bodies and turn with them.
                    Vector2 position = m_objCrateBodies[nI].Position * Globals.MeterInPixels;
                    // The texture centre is the origin, so the rotation from the body pivots about
                    // the body centre.
                    Vector2 origin = new Vector2(m_objCrates[nCrateIndex].Width / 2f, m_objCrates[nCrateIndex].Height / 2f);
                    spriteBatch.Draw(m_objCrates[nCrateIndex], position, null, Color.White, m_objCrateBodies[nI].Rotation, origin, 1f, SpriteEffects.None, 0);
                }
            }

            ////// Text, typically based on scene, sometimes based on time to see
            int nX = 610;

            // Help text shows only for scenes 0 to 3, during the first 5000 ms after SceneIndex
            // was set. Lines are centred on x = 610 and placed 50 px apart.
            if (m_nSceneIndex == 0 && m_nTextTime < 5000)
            {
                BitmapFont.DrawCenteredString(spriteBatch, nX, 100, "Press on the cannon and");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 150, "move to aim. The force");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 200, "meter will adjust when");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 250, "you aim. Release to fire.");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 300, "Touching clock kills current.");
            }
            else if (m_nSceneIndex == 1 && m_nTextTime < 5000)
            {
                BitmapFont.DrawCenteredString(spriteBatch, nX, 100, "Use platforms to help you");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 150, "reach the target. Remember,");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 200, "you only have 5 balls.");
                // This line alone uses the overload with a colour argument.
                BitmapFont.DrawCenteredString(spriteBatch, nX, 250, "Press clock to kill ball.", Color.Salmon);
            }
            else if (m_nSceneIndex == 2 && m_nTextTime < 5000)
            {
                BitmapFont.DrawCenteredString(spriteBatch, nX, 100, "Sometimes, crates will");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 150, "block your way. Take them");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 200, "out or find a way around");
            }
            else if (m_nSceneIndex == 3 && m_nTextTime < 5000)
            {
                // Scene 3's text ends the help sequence. Later scenes draw no text.
                BitmapFont.DrawCenteredString(spriteBatch, nX, 100, "Can you beat all");
                BitmapFont.DrawCenteredString(spriteBatch, nX, 150, "25 levels?");
            }
        }
    }
}
