/*
 * Holds one card's state as public fields with defaults: Value and Ind start at -1, Index and
 * AnimatePercentage at 0, and Away false. The card size is fixed at 98 by 130.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace SylaVio
{
    class Card
    {
        public int CARD_XOFFSET = 5;
        private const int CARD_WIDTH = 98;
        private const int CARD_HEIGHT = 130;

        public bool Away = false;
        public int Value = -1;
        public int Ind = -1;
        public int Index = 0;
        public int AnimatePercentage = 0;
    }
}
