using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace SylaVio
{
    /// <summary>
    /// Draws text from two strip images. Glyph index 0-25 (A-Z) comes from the first strip and 26
    /// up from the second, so every index must stay in step with the widths table below.
    /// </summary>
    class BitmapFont
    {
        /// <summary>
        /// Slot 0 holds the A-Z strip and slot 1 holds lower case, digits and punctuation. Both are
        /// filled by LoadFontBitmaps, which must run before any draw call.
        /// </summary>
        private static Texture2D[] m_objLetterMap = new Texture2D[2];
        /// <summary>
        /// These are pixel widths in glyph index order, and they double as the slice widths in the
        /// strips. Changing one width shifts the start of every later glyph in the same strip.
        /// </summary>
        private static int[] m_nLetterWidths = new int[] {
                                        43, 40, 45, 44, 40, 37, 43, 45, // A B C D E F G H
                                        25, 29, 44, 37, 54, 45, 48, 42, // I J K L M N O P
                                        45, 44, 40, 43, 43, 43, 55, 42, // Q R S T U V W X
                                        42, 42, 35, 37, 33, 37, 35, 28, // Y Z a b c d e f
                                        38, 36, 20, 25, 37, 20, 53, 37, // g h i j k l m n
                                        38, 35, 36, 32, 32, 29, 36, 37, // o p q r s t u v
                                        46, 35, 35, 36, 32, 42, 38, 41, // w x y z 1 2 3 4
                                        38, 40, 37, 41, 38, 38, 23, 24, // 5 6 7 8 9 0 . ,
                                        32, 25, 25, 25, 25};            // ? ! :
        /// <summary>
        /// This holds the x offset of each glyph inside its own strip. It stays null until
        /// LoadFontBitmaps runs.
        /// </summary>
        private static int[] m_nStarts;

        public static void LoadFontBitmaps(ContentManager contentManager)
        {
            // LetterMap1 contains A thru Z.
            // LetterMap2 contains lower case letters, digits and punctuation.
            m_objLetterMap[0] = contentManager.Load<Texture2D>("FontBitmaps\\LetterMap1");
            // Widths are summed per strip, so the strip images must hold the glyphs packed edge to
            // edge in the same order as the table.
            m_objLetterMap[1] = contentManager.Load<Texture2D>("FontBitmaps\\LetterMap2");

            // initialize starting points for tile slices within the image file
            m_nStarts = new int[m_nLetterWidths.Length];
            // This is the running offset into the current strip.
            int nStart = 0;
            for (int i = 0; i < m_nLetterWidths.Length; i++)
            {
                // The start is stored before adding the width, so each glyph begins where the
                // previous one ended. For example, B starts at 43 and C at 43 + 40 = 83.
                m_nStarts[i] = nStart;
                nStart += m_nLetterWidths[i];
                // Index 25 (Z) is the last glyph of the first strip. Resetting here makes index 26
                // ('a') start at x 0 of the second strip.
                if (i == 25)
                {
                    nStart = 0;
                }
            }
        }

        /// <summary>
        /// This function responds to letters A thru Z and their lower
        /// case counterpart. It also responds to digits 0 thru 9 and 
        /// punctuation. Any other character gives index 0; callers use
        /// the width of a c character for a space.
        /// </summary>
        /// <param name="c">The ASCII value to draw from the letter set.</param>
        /// <returns>An index to the location of the character image that is
        /// kept in an array of images.</returns>
        public static int GetIndex(char c)
        {
            // Any character not matched below keeps index 0, so it is measured and drawn with the
            // A glyph.
            int i = 0;
            if (c >= 'A' && c <= 'Z')
            {
                i = c - 'A';
            }
            else if (c >= 'a' && c <= 'z')
            {
                // Lower case follows the 26 capitals. For example, 'c' gives 2 + 26 = 28.
                i = c - 'a' + 26;
            }
            else if ( c >= '0' && c <= '9' )
            {
                // Digits 1-9 map to 52-60, but the table lists 0 after 9, so '0' is moved to 61.
                i = c - '0' + 51;
                if ( c == '0' )
                {
                    i = 61;
                }
            }
            else if (c == '.')
            {
                // Punctuation indexes follow the digits in the order listed in the widths table.
                i = 62;
            }
            else if (c == ',')
            {
                i = 63;
            }
            else if (c == '?')
            {
                i = 64;
            }
            else if (c == '!')
            {
                i = 65;
            }
            else if (c == ':')
            {
                i = 66;
            }

            return i;
        }

        /// <summary>
        /// This draws an image of the string in the sprite font.
        /// </summary>
        /// <param name="spriteBatch">The batch object for displaying graphics</param>
        /// <param name="x">x location</param>
        /// <param name="y">y location</param>
        /// <param name="strText">The string to display on top of the graphics</param>
        public static void DrawString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            // A null string draws nothing.
            if (strText == null)
            {
                return;
            }

            // x advances by each glyph's width, so text is left aligned at the starting x.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                // A space draws nothing and only advances by the width of 'c'.
                if (c != ' ')
                {
                    // The strip is chosen by index. 0-25 use the capitals image and the rest use
                    // the second image.
                    int n = GetIndex(c);

                    // get the character
                    int f = 0;
                    if (n >= 26)
                    {
                        f = 1;
                    }

                    // The source slice and the destination rectangle have the same size, so glyphs
                    // are drawn unscaled at the strip's full height.
                    spriteBatch.Draw(m_objLetterMap[f],
                                     new Rectangle(x, y,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     new Rectangle(m_nStarts[n], 0,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     Color.White);

                    // move the start of the next character
                    // to right of the previous character
                    x += m_nLetterWidths[n];
                }
                else
                {
                    // c will give us the width of a space
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }

        /// <summary>
        /// Renders a string centered at the x and y coordinates.
        /// </summary>
        /// <param name="spriteBatch">The object that renders.</param>
        /// <param name="x">The x location of the center of the string.</param>
        /// <param name="y">The y location of the center of the string.</param>
        /// <param name="strText">The string to display.</param>
        public static void DrawCenteredString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            // A null string draws nothing.
            if (strText == null)
            {
                return;
            }

            // determine the width of the string to display
            int nWidth = 0;
            // The first pass measures the string with the same widths the drawing pass will use.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                if (c != ' ')
                {
                    // This uses the same index rules as drawing, so unknown characters count at
                    // A's width.
                    nWidth += m_nLetterWidths[GetIndex(c)];
                }
                else
                {
                    // c will give us the width of a space
                    nWidth += m_nLetterWidths[GetIndex('c')];
                }
            }

            // Half the measured width is taken off the start. For example, "Hi" is 45 + 20 = 65
            // wide, so x moves left by 32. Only x is centred; y is still the top edge of the
            // glyphs.
            x -= nWidth / 2;

            // This drawing pass must advance exactly as the measuring pass did, or the centring
            // drifts.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                // A space draws nothing and only advances by the width of 'c'.
                if (c != ' ')
                {
                    // This matches DrawString except for the starting x.
                    int n = GetIndex(c);

                    // get the character
                    int f = 0;
                    if (n >= 26)
                    {
                        f = 1;
                    }

                    spriteBatch.Draw(m_objLetterMap[f],
                                     new Rectangle(x, y,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     new Rectangle(m_nStarts[n], 0,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     Color.White);

                    // move the start of the next character
                    // to right of the previous character
                    x += m_nLetterWidths[n];
                }
                else
                {
                    // c will give us the width of a space
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }

        /// <summary>
        /// Renders a string centered at the x and y coordinates.
        /// </summary>
        /// <param name="spriteBatch">The object that renders.</param>
        /// <param name="x">The x location of the center of the string.</param>
        /// <param name="y">The y location of the center of the string.</param>
        /// <param name="strText">The string to display.</param>
        /// <param name="col">The color to tint the string with.</param>
        public static void DrawCenteredString(SpriteBatch spriteBatch, int x, int y, string strText, Color col)
        {
            // A null string draws nothing.
            if (strText == null)
            {
                return;
            }

            // determine the width of the string to display
            int nWidth = 0;
            // Spaces are measured at the full width of 'c', as the drawing pass below advances them.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                if (c != ' ')
                {
                    // This uses the same index rules as drawing.
                    nWidth += m_nLetterWidths[GetIndex(c)];
                }
                else
                {
                    // c will give us the width of a space
                    nWidth += m_nLetterWidths[GetIndex('c')];
                }
            }

            // Half the measured width is taken off so the text straddles the given x.
            x -= nWidth / 2;

            // Glyphs are tinted with col instead of white.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                if (c != ' ')
                {
                    // This is the same strip and slice selection as DrawString.
                    int n = GetIndex(c);

                    // get the character
                    int f = 0;
                    // Indexes from 26 up come from the second strip.
                    if (n >= 26)
                    {
                        f = 1;
                    }

                    // The tint colour multiplies the glyph pixels.
                    spriteBatch.Draw(m_objLetterMap[f],
                                     new Rectangle(x, y,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     new Rectangle(m_nStarts[n], 0,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     col);

                    // move the start of the next character
                    // to right of the previous character
                    x += m_nLetterWidths[n];
                }
                else
                {
                    // c will give us the width of a space
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }

        /// <summary>
        /// Renders a string right aligned at the x and y coordinates.
        /// y is the center line of the font.
        /// </summary>
        /// <param name="spriteBatch">The object that renders.</param>
        /// <param name="x">The x location of the center of the string.</param>
        /// <param name="y">The y location of the center of the string.</param>
        /// <param name="strText">The string to display.</param>
        public static void DrawRightAlignedString(SpriteBatch spriteBatch, int x, int y, string strText)
        {
            // A null string draws nothing.
            if (strText == null)
            {
                return;
            }

            // determine the width of the string to display
            int nWidth = 0;
            // The first pass measures the whole string so that it can end at x.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                if (c != ' ')
                {
                    // This uses the same index rules as drawing.
                    nWidth += m_nLetterWidths[GetIndex(c)];
                }
                else
                {
                    // c will give us the width of a space
                    nWidth += m_nLetterWidths[GetIndex('c')];
                }
            }

            // The full width is taken off, so the last glyph's right edge lands on x. For example,
            // "Hi" starts 65 pixels left of x.
            x -= nWidth;

            // This drawing pass advances exactly as the measuring pass did.
            for (int i = 0; i < strText.Length; i++)
            {
                //get a character
                char c = strText[i];

                // A space draws nothing and only advances by the width of 'c'.
                if (c != ' ')
                {
                    // This is the same strip and slice selection as DrawString.
                    int n = GetIndex(c);

                    // get the character
                    int f = 0;
                    // Indexes from 26 up come from the second strip.
                    if (n >= 26)
                    {
                        f = 1;
                    }

                    // Glyphs are drawn unscaled and untinted.
                    spriteBatch.Draw(m_objLetterMap[f],
                                     new Rectangle(x, y,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     new Rectangle(m_nStarts[n], 0,
                                                   m_nLetterWidths[n],
                                                   m_objLetterMap[f].Height),
                                     Color.White);

                    // move the start of the next character
                    // to right of the previous character
                    x += m_nLetterWidths[n];
                }
                else
                {
                    // c will give us the width of a space
                    x += m_nLetterWidths[GetIndex('c')];
                }
            }
        }
    }
}
