/*
 * Runs one blackjack table where a single player plays against a dealer. Update drives it each
 * frame and Draw renders it. Update first lets the quit and insurance overlays take over, then
 * moves a timed state machine along: taking the bet, dealing four cards 1000 ms apart, the
 * player's turn, a 2000 ms pause, and the dealer's turn, which settles the round. Chips are kept
 * as counts per denomination in the bankroll, bet and insurance piles, and every payout goes
 * through AddToChipStack, which also breaks larger chips so small ones stay available. Gamepad
 * buttons act on release, and Draw records the button rectangles that the touch tests read. Load
 * must run before Update or Draw, since it loads every texture and calls Init.
 */
#region Using Directives

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
#endregion using directives

namespace SylaVio
{
	/// <summary>
	/// All round state lives in fields. The flags m_bGettingBet, m_bDealingCards,
	/// m_bPlayerPlayingHand and m_bDealerPlayingHand mark the phase, and when all four are false no
	/// round is running.
	/// </summary>
	class Play1
	{
		/// <summary>
		/// Card faces are indexed by card code 0..51. The code modulo 13 gives the rank: 0..7 are
		/// two through nine, 8..11 count ten and 12 is the ace.
		/// </summary>
		Texture2D[] m_objCards = new Texture2D[52];
		Texture2D[] m_objBacks = new Texture2D[8];
		/// <summary>
		/// Chip images in ascending value order: 1, 5, 25, 100.
		/// </summary>
		Texture2D[] m_objChips = new Texture2D[4];
		int m_nBankRoll = 395;
		/// <summary>
		/// Bankroll chip counts, in the same ascending order as m_objChips, so the start holds 5×1
		/// + 5×5 + 5×25 + 3×100 = 455.
		/// </summary>
		int[] m_nChipCount = {5,5,5,3};
		/// <summary>
		/// Bet and insurance piles, indexed like m_nChipCount. Both RespondToAButton and
		/// AddToBetPot add a chip's value to m_nCurrentBet whenever they add that chip here, so the
		/// bet pile always sums to m_nCurrentBet.
		/// </summary>
		int[] m_nBetChipCount = new int[4];
		int[] m_nInsChipCount = new int[4];
		/// <summary>
		/// Chip values in descending order, indexed by the selection position m_nSelectedChip,
		/// where 0 is the $100 column drawn leftmost. The matching count index is 3 minus that
		/// position.
		/// </summary>
		int[] m_nBetValues = {100, 25, 5, 1};
		Texture2D[] m_objPlayButtons = new Texture2D[4];
		int m_nInsuranceBet;
		/// <summary>
		/// Extra column width used by the wide chip layout and by its touch test.
		/// </summary>
		int nExtraWidth = 15;
		Texture2D m_objFeltBackground;
		int m_nRegion2Touch = -1; // -1 no touch, 0 no region touched, 1+ region touched
		Texture2D[] m_objButtons = new Texture2D[2];
		/// <summary>
		/// Hit boxes for the three bottom buttons, written by Draw and read by TouchIsInRegion.
		/// </summary>
		int[] m_nButtonX = new int[3];
		int[] m_nButtonY = new int[3];
		int[] m_nButtonW = new int[3];
		int[] m_nButtonH = new int[3];
		/// <summary>
		/// Hit boxes for the four play buttons, written by DrawPlayButtons; a hidden button gets -1
		/// for X and Y.
		/// </summary>
		int[] m_nButtonX2 = new int[4];
		int[] m_nButtonY2 = new int[4];
		int[] m_nButtonW2 = new int[4];
		int[] m_nButtonH2 = new int[4];
		/// <summary>
		/// Shuffled permutation of card codes; m_nCardsDealt is the index of the next card to take.
		/// </summary>
		int[] m_nDeck = new int[52];
		/// <summary>
		/// Hands are sized 52 so any card count fits.
		/// </summary>
		int[] m_nDealerHand = new int[52];
		int[] m_nPlayerHand1 = new int[52];
		int[] m_nPlayerHand2 = new int[52];
		int m_nCurrentBet;
		Texture2D m_objMakeChange;
		/// <summary>
		/// Milliseconds left to show the make-change message; the change step in AddToChipStack
		/// sets it to 5000.
		/// </summary>
		int m_nMakeChangeTime;
		/// <summary>
		/// Total to announce after a double-down pause; 0 means there is none.
		/// </summary>
		int m_nNeedToSayScore;
		Texture2D m_objSelector;
		Texture2D m_objGreenArrow;
		SpriteFont myFont;
		Texture2D m_objSlateTop;
		bool m_bPressedA;
		bool m_bPressedB;
		bool m_bPressedY;
		bool m_bPressedX;
		bool m_bPressedLeft; // chip selection
		bool m_bPressedRight;
		bool m_bPressedUp; // hit or stand
		bool m_bPressedDown;
		int m_nSelectedSquare; // 0 - 8
		int m_nDealerCards;
		int m_nPlayerCards1;
		int m_nPlayerCards2;
		int m_nCardBack;
		bool m_bGettingBet;
		bool m_bPlayerPlayingHand;
		bool m_bDealerPlayingHand;
		bool m_bDealingCards;
		/// <summary>
		/// Selection position 0..3 in m_nBetValues order; 2 starts on the $5 chip.
		/// </summary>
		int m_nSelectedChip = 2;
		/// <summary>
		/// Play button index: 0 Hit, 1 Stand, 2 Double, 3 Split, laid out two per row.
		/// </summary>
		int m_nSelectedPlay;
		Texture2D m_objPlaySelector;
		Texture2D m_objChipSelector;
		/// <summary>
		/// Cards taken from m_nDeck so far this round, which is also the deck index of the next
		/// card.
		/// </summary>
		int m_nCardsDealt;
		int m_nCardDealTime;
		int m_nDealerPlayTime;
		/// <summary>
		/// Once this is set, the dealer's face-down first card is drawn face up.
		/// </summary>
		bool m_bOKToShowDealerHoleCard;
		/// <summary>
		/// Which play buttons the last DrawPlayButtons showed; Update only lets the selection move
		/// onto these.
		/// </summary>
		bool[] m_bPlayOK = new bool[4];
		/// <summary>
		/// Active split hand: 0 is the first, 1 the second. It only matters when m_nPlayerCards2 is
		/// above zero.
		/// </summary>
		int m_nWhichSplit;
		/// <summary>
		/// Milliseconds of pause after the player's turn before the dealer starts; while it is
		/// above zero, A is ignored.
		/// </summary>
		int m_nAfterPlayerPlaysTime;
		/// <summary>
		/// Sums the bankroll by pairing each descending value with count index 3 - c. The starting
		/// chips give 100×3 + 25×5 + 5×5 + 1×5 = 455.
		/// </summary>
		int MoneyLeftInStack()
		{
			int nMoneyLeft = 0;
			for (int c = 0; c < 4; c++)
			{
				nMoneyLeft += m_nChipCount[3 - c] * m_nBetValues[c];
			}
			return nMoneyLeft;
		}
		/// <summary>
		/// Totals the first nCardsInHand cards. Codes 0..7 count code + 2, codes 8..11 count ten,
		/// and each ace first counts one. Tens are then added while the total stays at or below 21.
		/// Example A,7: 7 + 1 = 8, then 18, and 28 would pass 21, so the result is 18. Example
		/// A,A,9: 9 + 2 = 11, then 21. A count of 0 gives 0.
		/// </summary>
		int EvaluateHand(int[] nHand, int nCardsInHand)
		{
			int nAces = 0;
			int nScore = 0;
			for (int c = 0; c < nCardsInHand; c++)
			{
				int nValue = nHand[c] % 13;

				if (nValue == 12)
				{
					nAces++;
				}
				else if (nValue >= 9)
				{
					nScore += 10;
				}
				else
				{
					nScore += nValue + 2;
				}
			}
			// we have added all the aces in... now add ONE at most
			if (nAces > 0)
			{
				nScore += nAces;
				while (nScore + 10 <= 21)
				{
					nScore += 10;
				}
			}
			return nScore;
		}
		/// <summary>
		/// Keeps the current selection if that stack holds chips; otherwise it tries the 25, 5, 100
		/// and 1 stacks in that order. Inside the ifs m_nSelectedChip briefly holds a count index,
		/// and the last line turns it back into a position: the 5 stack (index 1) gives position 2.
		/// With every stack empty it ends on position 3, the $1 chip.
		/// </summary>
		void AssignOptimalBetChipSelection()
		{
			// if player has a stock of that chip SELECT IT
			if (m_nChipCount[3 - m_nSelectedChip] > 0)
			{
				return;
			}
			m_nSelectedChip = 2;
			if (m_nChipCount[2] == 0)
			{
				m_nSelectedChip = 1;
				if (m_nChipCount[1] == 0)
				{
					m_nSelectedChip = 3;
					if (m_nChipCount[3] == 0)
					{
						m_nSelectedChip = 0;
					}
				}
			}
			m_nSelectedChip = 3 - m_nSelectedChip;
		}
		/// <summary>
		/// Resets every round flag, the bet and the hands, and shuffles a new deck; bankroll counts
		/// are untouched, so chips carry over from round to round. RespondToXButton calls it at the
		/// start of each round, and Load calls it once.
		/// </summary>
		void Init()
		{
			m_nInsuranceBet = 0;
			Insurance.Show = false;
			m_nAfterPlayerPlaysTime = 0;
			m_bOKToShowDealerHoleCard = false;
			m_bGettingBet = m_bPlayerPlayingHand = m_bDealerPlayingHand = m_bDealingCards = false;
			m_nCurrentBet = 0;
			m_nSelectedPlay = 0;
			AssignOptimalBetChipSelection();
			Shuffle();
			ClearHands();
			m_nBetChipCount[0] = m_nBetChipCount[1] = m_nBetChipCount[2] = m_nBetChipCount[3] = 0;
		}
		/// <summary>
		/// Builds a permutation by rejection. Each draw is masked to 0..63, and values 52..63 or
		/// cards already used are thrown away. The loop only advances on an accepted card, so each
		/// code lands in the deck exactly once.
		/// </summary>
		void Shuffle()
		{
			bool[] bHaveUsed = new bool[52];
			Random objRandom = new Random();
			for (int nLoop = 0; nLoop < 52;)
			{
				int nCard = objRandom.Next() & 63;
				if (nCard < 0 || nCard > 51) continue;
				if (bHaveUsed[nCard]) continue;
				bHaveUsed[nCard] = true;
				m_nDeck[nLoop] = nCard;
				nLoop++;
			}
		}
		/// <summary>
		/// Changes the texture in the third bottom-button slot; MakeDealAvailable and
		/// ResetButtonsForStart put the Deal and Start images in that same slot.
		/// </summary>
		void GrayOutDealButton()
		{
			m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("Blackjack\\DealButtonG");
		}
		public void Load(ContentManager objContentManager)
		{
			m_objMakeChange = objContentManager.Load<Texture2D>("Blackjack\\MakeChange");
			m_objFeltBackground = objContentManager.Load<Texture2D>("Blackjack\\FeltBackground");
			m_objGreenArrow = objContentManager.Load<Texture2D>("Blackjack\\GreenArrow");
			m_objPlaySelector = objContentManager.Load<Texture2D>("Blackjack\\BJPlaySelector");
			m_objChipSelector = objContentManager.Load<Texture2D>("Blackjack\\ChipSelector");

			m_objPlayButtons[0] = objContentManager.Load<Texture2D>("Blackjack\\HitButton");
			m_objPlayButtons[1] = objContentManager.Load<Texture2D>("Blackjack\\StandButton");
			m_objPlayButtons[2] = objContentManager.Load<Texture2D>("Blackjack\\DoubleDownButton");
			m_objPlayButtons[3] = objContentManager.Load<Texture2D>("Blackjack\\SplitButton");
			m_objChips[0] = objContentManager.Load<Texture2D>("Blackjack\\1chip");
			m_objChips[1] = objContentManager.Load<Texture2D>("Blackjack\\5chip");
			m_objChips[2] = objContentManager.Load<Texture2D>("Blackjack\\25chip");
			m_objChips[3] = objContentManager.Load<Texture2D>("Blackjack\\100chip");
			m_objSlateTop = objContentManager.Load<Texture2D>("Blackjack\\GreenFelt");
			myFont = objContentManager.Load<SpriteFont>("SpriteFont3");

			// The bottom row is rebuilt with three slots to match the three hit boxes in
			// m_nButtonX; slot 2 is the one the button swaps replace.
			m_objButtons = new Texture2D[3];
			m_objButtons[0] = objContentManager.Load<Texture2D>("Concentration\\SelectButton");
			m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
			m_objButtons[2] = objContentManager.Load<Texture2D>("Reaction\\StartButton");
			// Card face files are numbered to match card codes 0..51.
			for (int nLoop = 0; nLoop <= 51; nLoop++)
			{
				m_objCards[nLoop] = objContentManager.Load<Texture2D>(String.Format("Cards\\Standard{0}", nLoop));
			}
			m_objBacks[0] = objContentManager.Load<Texture2D>("Cards\\Aqua");
			m_objBacks[1] = objContentManager.Load<Texture2D>("Cards\\Blanket");
			m_objBacks[2] = objContentManager.Load<Texture2D>("Cards\\Celtic");
			m_objBacks[3] = objContentManager.Load<Texture2D>("Cards\\Default");
			m_objBacks[4] = objContentManager.Load<Texture2D>("Cards\\Green");
			m_objBacks[5] = objContentManager.Load<Texture2D>("Cards\\Interlocking");
			m_objBacks[6] = objContentManager.Load<Texture2D>("Cards\\Maroon");
			m_objBacks[7] = objContentManager.Load<Texture2D>("Cards\\Plaid");
			m_objSelector = objContentManager.Load<Texture2D>("Cards\\CardSelector");
			Random objRandom = new Random();
			// Masking with 7 gives 0..7, one of the eight backs.
			m_nCardBack = objRandom.Next() & 7;
			Init();
		}
		/// <summary>
		/// Returns the 1-based index of the first bottom button whose rectangle contains the touch,
		/// edges included, or 0 if none does. The rectangles are the ones recorded by the last
		/// Draw.
		/// </summary>
		public int TouchIsInRegion(TouchLocation touch)
		{
			for (int nLoop = 0; nLoop < m_nButtonX.Length; nLoop++)
			{
				if (touch.Position.X >= m_nButtonX[nLoop] &&
					touch.Position.Y >= m_nButtonY[nLoop] &&
					touch.Position.X <= m_nButtonX[nLoop] + m_nButtonW[nLoop] &&
					touch.Position.Y <= m_nButtonY[nLoop] + m_nButtonH[nLoop])
				{
					return nLoop + 1;
				}
			}
			return 0;
		}
		/// <summary>
		/// Same test over the play-button rectangles recorded by DrawPlayButtons; returns 1..4 or
		/// 0.
		/// </summary>
		public int TouchIsInRegion2(TouchLocation touch)
		{
			for (int nLoop = 0; nLoop < m_nButtonX2.Length; nLoop++)
			{
				if (touch.Position.X >= m_nButtonX2[nLoop] &&
					touch.Position.Y >= m_nButtonY2[nLoop] &&
					touch.Position.X <= m_nButtonX2[nLoop] + m_nButtonW2[nLoop] &&
					touch.Position.Y <= m_nButtonY2[nLoop] + m_nButtonH2[nLoop])
				{
					return nLoop + 1;
				}
			}
			return 0;
		}
		/// <summary>
		/// Returns which chip column, 1..4 counted from x = 0, a touch hits in the wide layout, or
		/// 0 outside the band near the bottom. Columns are chip width + 3 + nExtraWidth apart, as
		/// in DrawWideChips, and each boundary falls one pixel before the next column starts. With
		/// a chip 60 wide, column 1 ends below x = 77 and column 2 below x = 155.
		/// </summary>
		int TouchOnChipStack(TouchLocation touch)
		{
			if (touch.Position.X < 4 * (m_objChips[0].Width + 3+nExtraWidth) &&
				touch.Position.Y > Globals.ScreenHeight - m_objChips[0].Height - 50 - 47-40)
			{
				// find which chip stack was touched
				if (touch.Position.X < m_objChips[0].Width + 2+nExtraWidth)
				{
					return 1;
				}
				else if (touch.Position.X < m_objChips[0].Width * 2 + 5+nExtraWidth*2)
				{
					return 2;
				}
				else if (touch.Position.X < m_objChips[0].Width *3 + 8+nExtraWidth*3)
				{
					return 3;
				}
				else return 4;
			}
			return 0;
		}
		void ResetButtonsForStart()
		{
			m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("Reaction\\StartButton");
		}
		public int TouchIsOnPuzzleSquare(TouchLocation touch)
		{
			return 0;
		}
		/// <summary>
		/// Empties the bet and insurance piles without returning any chips. It must follow any
		/// payout, because AddToChipStack reads m_nBetChipCount and m_nCurrentBet.
		/// </summary>
		void ClearBettingChips()
		{
			m_nCurrentBet = 0;
			m_nInsuranceBet = 0;
			m_nBetChipCount[0] = m_nBetChipCount[1] = m_nBetChipCount[2] = m_nBetChipCount[3] = 0;
			m_nInsChipCount[0] = m_nInsChipCount[1] = m_nInsChipCount[2] = m_nInsChipCount[3] = 0;
		}
		void MakeDealAvailable()
		{
			m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("Blackjack\\DealButton");
		}
		/// <summary>
		/// When no phase flag is set, X starts a round; during betting with a bet above zero, it
		/// deals. In every other state it does nothing.
		/// </summary>
		void RespondToXButton()
		{
			// if nobody in play, DEAL
			if (!m_bGettingBet && !m_bPlayerPlayingHand && !m_bDealerPlayingHand && !m_bDealingCards)
			{
				Init();
				Random objRandom = new Random();
				m_bGettingBet = true;
				SoundEffects.PlayCardGameSound(objRandom.Next() & 1);
				// Deal stays gray until the first chip goes on the bet, when RespondToAButton
				// calls MakeDealAvailable.
				GrayOutDealButton();
			}
			else if (m_bGettingBet && m_nCurrentBet > 0)
			{
				// With m_nCardsDealt at 0, Update deals the player's first card once this 1000 ms
				// timer runs out.
				m_nCardsDealt = 0;
				m_nCardDealTime = 1000;
				m_bGettingBet = false;
				m_bDealingCards = true;
				GrayOutDealButton();
				// start dealing cards
			}
		}
		void ClearHands()
		{
			m_nPlayerCards1 = 0;
			m_nPlayerCards2 = 0;
			m_nDealerCards = 0;
		}
		/// <summary>
		/// During betting, A moves one chip of the selected kind from the bankroll to the bet, and
		/// an empty stack does nothing. Example: position 1 moves a chip from count index 2 and
		/// adds m_nBetValues[1] = 25. The first chip lights the Deal button.
		/// </summary>
		void RespondToAButton()
		{
			// get chip
			if (m_bGettingBet)
			{
				if (m_nChipCount[3 - m_nSelectedChip] > 0)
				{
					m_nBetChipCount[3 - m_nSelectedChip]++;
					m_nChipCount[3 - m_nSelectedChip]--;
					if (m_nCurrentBet == 0)
					{
						MakeDealAvailable();
					}
					m_nCurrentBet += m_nBetValues[m_nSelectedChip];
					SoundEffects.PlayCardGameSound(157);
				}
			}
			else if (m_bPlayerPlayingHand && m_nAfterPlayerPlaysTime <= 0) // not in the pause after Stand or Double
			{
				PlayButtonSelected(m_nSelectedPlay);
			}
		} // RespondToAButton

		/// <summary>
		/// Plays an announcement for totals 17..21 and returns true; otherwise it returns false so
		/// callers can play a fallback sound. nExtra lowers the sound index: dealer totals pass 1
		/// and player totals pass 0.
		/// </summary>
		bool SayScore(int nScore, int nExtra)
		{
			if (nScore == 21)
			{
				SoundEffects.PlayCardGameSound(65 - nExtra);
				return true;
			}
			else if (nScore == 20)
			{
				SoundEffects.PlayCardGameSound(63 - nExtra);
				return true;
			}
			else if (nScore == 19)
			{
				SoundEffects.PlayCardGameSound(61 - nExtra);
				return true;
			}
			else if (nScore == 18)
			{
				SoundEffects.PlayCardGameSound(59 - nExtra);
				return true;
			}
			else if (nScore == 17)
			{
				SoundEffects.PlayCardGameSound(57 - nExtra);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Carries out play nButton (0 Hit, 1 Stand, 2 Double, 3 Split) on the active hand. A play
		/// that ends the player's turn either clears the bet at once on a bust or sets
		/// m_nAfterPlayerPlaysTime, after which Update hands control to the dealer.
		/// </summary>
		void PlayButtonSelected(int nButton)
		{
			int nScore;
			// Cleared here, so only a double-down that does not bust leaves a total to announce
			// after the pause.
			m_nNeedToSayScore = 0;
			switch (nButton)
			{
				case 0:
					//deal 1 card. // check for bust
					SoundEffects.PlayCardGameSound(156);
					// With no split, or on the first split hand, the card goes to hand 1. The
					// split count is tested first because nothing shown resets m_nWhichSplit
					// between rounds.
					if (m_nPlayerCards2 == 0 || m_nWhichSplit == 0)
					{
						m_nPlayerHand1[m_nPlayerCards1++] = m_nDeck[m_nCardsDealt++];
						nScore = EvaluateHand(m_nPlayerHand1, m_nPlayerCards1);
					}
					else
					{
						m_nPlayerHand2[m_nPlayerCards2++] = m_nDeck[m_nCardsDealt++];
						nScore = EvaluateHand(m_nPlayerHand2, m_nPlayerCards2);
					}
					SayScore(nScore, 0);
					if (nScore > 21)
					{
						// BUST! insurance automatically lost. dealer hole card must be shown
						if (m_nInsuranceBet > 0 && IsBlackjack(m_nDealerHand, m_nDealerCards))
						{
							m_bOKToShowDealerHoleCard = true;
							SoundEffects.PlayCardGameSound(78);
							AddToChipStack(m_nInsuranceBet * 3); // insurance pays 2:1 plus the stake
						}
						else if (m_nInsuranceBet > 0)
						{
							m_bOKToShowDealerHoleCard = true;
							SoundEffects.PlayCardGameSound(77);
						}
						else
						{
							SoundEffects.PlayCardGameSound(54);
						}
						// The round ends on a bust without a split or on the second split hand when the first
						// busted too. A bust on the first split hand moves play to the second hand; a bust on
						// the second with the first still standing lets the dealer play to settle the first.
						if ((m_nPlayerCards2 > 0 && m_nWhichSplit == 1 && EvaluateHand(m_nPlayerHand1, m_nPlayerCards1) > 21) || m_nPlayerCards2 == 0)
						{
							ClearBettingChips();
							m_bPlayerPlayingHand = false;
							ResetButtonsForStart();
						}
						else if (m_nPlayerCards2 > 0 && m_nWhichSplit == 0)
						{
							// Play moves to the second split hand; the busted first hand gets no
							// payout at settlement.
							m_nWhichSplit = 1;
						}
						else
						{
							m_nAfterPlayerPlaysTime = 2000;
						}
					}
					break;
				case 1:
					// stand. advance to second hand or dealer evaluation
					if (m_nPlayerCards2 == 0 || m_nWhichSplit == 0)
					{
						nScore = EvaluateHand(m_nPlayerHand1, m_nPlayerCards1);
						if (!SayScore(nScore, 0))
						{
							SoundEffects.PlayCardGameSound(26);
						}
						if (m_nPlayerCards2 == 0)
						{
							m_nAfterPlayerPlaysTime = 2000;
						}
						m_nWhichSplit = 1;
					}
					else if(m_nPlayerCards2 > 0 && m_nWhichSplit == 1)
					{
						nScore = EvaluateHand(m_nPlayerHand2, m_nPlayerCards2);
						if (!SayScore(nScore, 0))
						{
							SoundEffects.PlayCardGameSound(26);
						}
						m_nAfterPlayerPlaysTime = 2000;
					}
					break;
				case 2:
					// double down. Deal a final card and
					// advance to dealer evaluation
					if (m_nPlayerCards1 > 2) return; // can't be here
					if (m_nPlayerCards2 > 0) return; // can't do this after split
					// AddToBetPot adds chips worth m_nCurrentBet, so a bet of 10 becomes 20, as
					// far as the bankroll's chips allow.
					AddToBetPot(m_nCurrentBet); // double up the bet
					SoundEffects.PlayCardGameSound(73);
					m_nPlayerHand1[m_nPlayerCards1++] = m_nDeck[m_nCardsDealt++];
					nScore = EvaluateHand(m_nPlayerHand1, m_nPlayerCards1);
					if (nScore > 21) // BUST
					{
						SoundEffects.PlayCardGameSound(54);
						// likely LOST OUT!
						ClearBettingChips();
						m_bPlayerPlayingHand = false;
						ResetButtonsForStart();
					}
					else
					{
						// The total is announced only after this 2000 ms pause, and Update then
						// waits another 2000 ms before the dealer plays.
						m_nNeedToSayScore = nScore;
						m_nAfterPlayerPlaysTime = 2000;
					}
					break;
				case 3:
					// split. separate cards and deal another to each hand
					if (m_nPlayerCards2 > 0) return;
					AddToBetPot(m_nCurrentBet); // double up the bet
					SoundEffects.PlayCardGameSound(74);
					// Play starts on the first hand. Hand 1 keeps its first card, its second card
					// moves to hand 2, and each hand gets one new card from the deck, so both hold
					// two. m_nCurrentBet now covers both hands, half each.
					m_nWhichSplit = 0;
					m_nPlayerHand2[0] = m_nPlayerHand1[1];
					m_nPlayerHand1[1] = m_nDeck[m_nCardsDealt++];
					m_nPlayerHand2[1] = m_nDeck[m_nCardsDealt++];
					m_nPlayerCards2 = 2;
					break;
			}
		}// PlayButtonSelected(
		bool CanDoubleDown()
		{
			if (m_nPlayerCards1 > 2) return false; // has to be the original 2-card hand
			if (m_nPlayerCards2 > 0) return false; // can't double down after a split
			return true;
		}
		/// <summary>
		/// Pairs are matched by exact rank code, so a ten with a king (codes 8 and 11) cannot be
		/// split, even though both count ten.
		/// </summary>
		bool CanSplit()
		{
			if (m_nPlayerCards1 > 2) return false; // too late. needed 2 cards
			if (m_nPlayerCards2 > 0) return false; // can only split once
			if ((m_nPlayerHand1[0] % 13) != (m_nPlayerHand1[1] % 13)) return false; // must be 2 points of ONE kind
			return true;
		}
		/// <summary>
		/// Breaks nAmount into chips from largest to smallest and moves them from the bankroll to
		/// the bet. For example, 30 becomes one 25 and one 5. Only chips the stacks hold are taken;
		/// a stack that runs out is made good by the change step in AddToChipStack.
		/// </summary>
		void AddToBetPot(int nAmount)
		{
			// An amount of 0 adds no chips because the bet pile matches m_nCurrentBet, so this
			// call only runs the change step and refills small stacks before chips are counted.
			// Only the $100 loop skips the refill between chips.
			AddToChipStack(0);
			while (nAmount >= 100 && m_nChipCount[3] > 0)
			{
				m_nChipCount[3]--;
				m_nBetChipCount[3]++;
				nAmount -= 100;
				m_nCurrentBet += 100;
			}
			// Each chip taken is followed by the change step, so a stack emptied here can be
			// refilled from a larger one before the next chip is taken.
			while (nAmount >= 25 && m_nChipCount[2] > 0)
			{
				m_nChipCount[2]--;
				m_nBetChipCount[2]++;
				nAmount -= 25;
				m_nCurrentBet += 25;
				AddToChipStack(0);
			}
			while (nAmount >= 5 && m_nChipCount[1] > 0)
			{
				m_nChipCount[1]--;
				m_nBetChipCount[1]++;
				nAmount -= 5;
				m_nCurrentBet += 5;
				AddToChipStack(0);
			}
			while (nAmount >= 1 && m_nChipCount[0] > 0)
			{
				m_nChipCount[0]--;
				m_nBetChipCount[0]++;
				nAmount--;
				m_nCurrentBet++;
				AddToChipStack(0);
			}
		}
		/// <summary>
		/// Pays nAmount into the bankroll. At one to four times m_nCurrentBet, the bet pile's chips
		/// are copied that many times, so winnings come back in the bet's denominations at the same
		/// total value. Any other amount is broken greedily: a blackjack on a 10 bet pays 25, which
		/// is no multiple of 10, so it comes back as one $25 chip. Passing 0 adds nothing in any
		/// branch.
		/// </summary>
		void AddToChipStack(int nAmount)
		{
			if (nAmount == m_nCurrentBet)
			{
				for (int nLoop = 0; nLoop < 4; nLoop++)
				{
					m_nChipCount[nLoop] += m_nBetChipCount[nLoop];
				}
			}
			else if (nAmount == 2 * m_nCurrentBet)
			{
				for (int nLoop = 0; nLoop < 4; nLoop++)
				{
					m_nChipCount[nLoop] += m_nBetChipCount[nLoop] * 2;
				}
			}
			else if (nAmount == 3 * m_nCurrentBet)
			{
				for (int nLoop = 0; nLoop < 4; nLoop++)
				{
					m_nChipCount[nLoop] += m_nBetChipCount[nLoop] * 3;
				}
			}
			else if (nAmount == 4 * m_nCurrentBet)
			{
				for (int nLoop = 0; nLoop < 4; nLoop++)
				{
					m_nChipCount[nLoop] += m_nBetChipCount[nLoop] * 4;
				}
			}
			else
			{
				// Greedy split, largest chip first: 45 becomes one 25 and four 5s.
				while (nAmount >= 100)
				{
					m_nChipCount[3]++;
					nAmount -= 100;
				}
				while (nAmount >= 25)
				{
					m_nChipCount[2]++;
					nAmount -= 25;
				}
				while (nAmount >= 5)
				{
					m_nChipCount[1]++;
					nAmount -= 5;
				}
				while (nAmount >= 1)
				{
					m_nChipCount[0]++;
					nAmount--;
				}
			}
			// then run through and make sure they can always make change (if possible)
			if (m_nChipCount[0] == 0)
			{
				if (m_nChipCount[1] > 1)
				{
					m_nChipCount[0] += 5;
					m_nChipCount[1]--;
					m_nMakeChangeTime = 5000;
				}
				else if (m_nChipCount[2] > 1)
				{
					// A $25 becomes ten $1s and three $5s: 10 + 15 = 25.
					m_nChipCount[0] += 10;
					m_nChipCount[1] += 3;
					m_nChipCount[2] -= 1;
					m_nMakeChangeTime = 5000;
				}
				else if (m_nChipCount[3] > 1)
				{
					// A $100 becomes ten $1s, three $5s and three $25s: 10 + 15 + 75 = 100.
					m_nChipCount[0] += 10;
					m_nChipCount[1] += 3;
					m_nChipCount[2] += 3;
					m_nChipCount[3] -= 1;
					m_nMakeChangeTime = 5000;
				}
			}
			if (m_nChipCount[1] == 0)
			{
				if (m_nChipCount[2] > 1)
				{
					m_nChipCount[1] += 5;
					m_nChipCount[2] -= 1;
					m_nMakeChangeTime = 5000;
				}
				else if (m_nChipCount[3] > 1)
				{
					m_nChipCount[0] += 10;
					m_nChipCount[1] += 3;
					m_nChipCount[2] += 3;
					m_nChipCount[3] -= 1;
					m_nMakeChangeTime = 5000;
				}
			}
			if (m_nChipCount[2] == 0)
			{
				if (m_nChipCount[3] > 1)
				{
					// A $100 becomes four $25s.
					m_nChipCount[2] += 4;
					m_nChipCount[3] -= 1;
					m_nMakeChangeTime = 5000;
				}
			}
		}
		/// <summary>
		/// True only for a two-card hand holding one ace (code 12) and one ten-value card (codes
		/// 8..11). Equal codes are rejected first, which also rules out two aces.
		/// </summary>
		bool IsBlackjack(int[] nHand, int nCards)
		{
			if (nCards > 2) // can only be blackjack with 2 cards
			{
				return false;
			}
			int n1 = nHand[0] % 13;
			int n2 = nHand[1] % 13;
			if (n1 == n2) // can't be blackjack with 2 values that are the same
			{
				return false;
			}
			else if (n1 == 12) // ace
			{
				if (n2 == 11 || n2 == 10 || n2 == 9 || n2 == 8)
				{
					return true;
				}
			}
			else if (n2 == 12) // ace
			{
				if (n1 == 11 || n1 == 10 || n1 == 9 || n1 == 8)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Returns 1 only when the quit overlay confirms exit, and 0 otherwise. While either
		/// overlay is shown it gets the whole frame, so timers and gamepad input wait. Otherwise at
		/// most one of the deal, the post-play pause and the dealer's turn advances, in that
		/// priority, and then the gamepad is read.
		/// </summary>
		public int Update(GameTime objGameTime)
		{
			int nResult;
			if (ConfirmQuit.Show)
			{
				nResult = ConfirmQuit.Update(objGameTime);
				if (nResult == 1) // signal to game to exit
				{
					return 1;
				}
				return 0;
			}
			if (Insurance.Show)
			{
				nResult = Insurance.Update(objGameTime);
				// On insure, the stake is half the bet rounded down (a bet of 15 insures 7). It is
				// cut in $1 steps until the bankroll covers it, and then moved chip by chip.
				if (nResult == 1) // insure
				{
					// go through chips and insure with them
					m_nInsuranceBet = m_nCurrentBet / 2; // default is 1/2 of the bet
					// make sure it is not more than they have
					while (m_nInsuranceBet > 0 && m_nInsuranceBet > MoneyLeftInStack())
					{
						m_nInsuranceBet = m_nInsuranceBet - 1;
						// so it works in $1 increments?
					}
					// Chips move from the bankroll to the insurance pile from largest to smallest.
					// nLoop counts the amount still to place. One pass places all the chips can make, so the
					// loop ends after it; a rest they cannot make (say $1 with no $1 chips) is not insured.
					for (int nLoop = m_nInsuranceBet; nLoop > 0; )
					{
						while (nLoop >= 100 && m_nChipCount[3] > 0)
						{
							m_nChipCount[3]--;
							m_nInsChipCount[3]++;
							nLoop -= 100;
						}
						while (nLoop >= 25 && m_nChipCount[2] > 0)
						{
							m_nChipCount[2]--;
							m_nInsChipCount[2]++;
							nLoop -= 25;
						}
						while (nLoop >= 5 && m_nChipCount[1] > 0)
						{
							m_nChipCount[1]--;
							m_nInsChipCount[1]++;
							nLoop -= 5;
						}
						while (nLoop >= 1 && m_nChipCount[0] > 0)
						{
							m_nChipCount[0]--;
							m_nInsChipCount[0]++;
							nLoop--;
						}
						// Subtracting the unplaced rest makes m_nInsuranceBet equal the value of
						// the chips actually moved.
						m_nInsuranceBet -= nLoop;
						break;
					}
					SoundEffects.PlayCardGameSound(157);
				}
				return 0;
			}
			if (m_nMakeChangeTime > 0)
			{
				m_nMakeChangeTime -= objGameTime.ElapsedGameTime.Milliseconds;
			}
			if (m_bDealingCards)
			{
				m_nCardDealTime -= objGameTime.ElapsedGameTime.Milliseconds;
				if (m_nCardDealTime <= 0)
				{
					// The opening deal goes player, dealer, player, dealer, one card per 1000 ms.
					// m_nCardsDealt serves as the step counter because it starts at 0 and each
					// step takes the next deck card.
					if (m_nCardsDealt == 0)
					{
						m_nPlayerHand1[m_nPlayerCards1++] = m_nDeck[m_nCardsDealt++];
						m_nCardDealTime = 1000;
						SoundEffects.PlayCardGameSound(156);
					}
					else if (m_nCardsDealt == 1)
					{
						m_nDealerHand[m_nDealerCards++] = m_nDeck[m_nCardsDealt++];
						m_nCardDealTime = 1000;
						SoundEffects.PlayCardGameSound(156);
					}
					else if (m_nCardsDealt == 2)
					{
						m_nPlayerHand1[m_nPlayerCards1++] = m_nDeck[m_nCardsDealt++];
						m_nCardDealTime = 1000;
						SoundEffects.PlayCardGameSound(156);
					}
					else if (m_nCardsDealt == 3)
					{
						// if dealer has 10-value showing, and player has blackjack, end-around
						if (IsBlackjack(m_nPlayerHand1, m_nPlayerCards1) || CanSplit())
						{
							int n1 = m_nDealerHand[0]%13;
							if (n1 == 12)
							{
								while (m_nDeck[m_nCardsDealt] % 13 >= 8 &&
									m_nDeck[m_nCardsDealt] % 13 < 12)
								{
									m_nCardsDealt++;
								}
							}
							else if (n1 >= 8)
							{
								while (m_nDeck[m_nCardsDealt] % 13 == 12)
								{
									m_nCardsDealt++;
								}
							}
						}
						// This second dealer card is the face-up card, and m_nDealerHand[1] is
						// what the insurance check below reads.
						m_nDealerHand[m_nDealerCards++] = m_nDeck[m_nCardsDealt++];
						SoundEffects.PlayCardGameSound(156);
						m_bDealingCards = false;
						m_bPlayerPlayingHand = true;
						//  if Player Hand is 21, do a congratulations
						if (IsBlackjack(m_nPlayerHand1, m_nPlayerCards1))
						{
							SoundEffects.PlayCardGameSound(51);
							m_bDealingCards = m_bPlayerPlayingHand = m_bDealerPlayingHand = false;
							// A player blackjack pays 3:2 at once: a bet of 10 gets 15 + 10 = 25
							// back. Integer division drops a half, so a bet of 5 gets 7 + 5 = 12.
							AddToChipStack(m_nCurrentBet * 3 / 2 + m_nCurrentBet);
							ClearBettingChips();
							ResetButtonsForStart();
						}
						else if ((m_nDealerHand[1] % 13) == 12)
						{
							// show if dealer or player has blackjack
							Random objRandom = new Random();
							// An ace showing raises the insurance overlay, and while
							// Insurance.Show stays set, each Update goes to it.
							SoundEffects.PlayCardGameSound(75 + (objRandom.Next() & 1));
							Insurance.Show = true;
						}
					}
				}
			}
			else if (m_nAfterPlayerPlaysTime > 0)
			{
				m_nAfterPlayerPlaysTime -= objGameTime.ElapsedGameTime.Milliseconds;
				//       don't allow use of hole card until AFTER it is done
				if (m_nAfterPlayerPlaysTime <= 0)
				{
					// A double-down's total is announced now and the pause restarts, so the dealer
					// waits another 2000 ms.
					if (m_nNeedToSayScore > 0)
					{
						SayScore(m_nNeedToSayScore, 0);
						m_nNeedToSayScore = 0;
						m_nAfterPlayerPlaysTime = 2000;
					}
					else
					{
						// The dealer's first decision comes 1000 ms after this.
						m_nDealerPlayTime = 1000;
						// kick off the dealer routines
						m_bPlayerPlayingHand = false;
						m_bDealerPlayingHand = true;
					}
				}
			}
			else if (m_bDealerPlayingHand)
			{
				m_bOKToShowDealerHoleCard = true;
				m_nDealerPlayTime -= objGameTime.ElapsedGameTime.Milliseconds;
				if (m_nDealerPlayTime <= 0)
				{
					int nDealerScore, nPlayerScore;
					bool bPaidOff;

					// The dealer acts once per 1000 ms: a bust settles, 16 or less takes a card,
					// and 17 or more stands and settles. A soft 17 such as A,6 totals 17, so the
					// dealer stands on it.
					m_nDealerPlayTime = 1000;
					nDealerScore = EvaluateHand(m_nDealerHand, m_nDealerCards);
					if (nDealerScore > 21) 
					{
						// dealer busts and player wins (a busted split hand stays lost: only the other half pays)
						SoundEffects.PlayCardGameSound(53);
						m_bDealerPlayingHand = false;
						m_bOKToShowDealerHoleCard = true;
						// Example: a bet of 10 split into 20 with one hand busted returns 20, the
						// stake plus the win of the standing hand; with no bust it returns 40.
						// With no split, hand 2's count is 0, so its total is 0.
						AddToChipStack(EvaluateHand(m_nPlayerHand1, m_nPlayerCards1) > 21 || EvaluateHand(m_nPlayerHand2, m_nPlayerCards2) > 21 ? m_nCurrentBet : m_nCurrentBet * 2);
						ClearBettingChips();
						ResetButtonsForStart();
					}
					else if (nDealerScore <= 16)
					{
						m_nDealerHand[m_nDealerCards++] = m_nDeck[m_nCardsDealt++];
						m_nCardDealTime = 2000;
						nDealerScore = EvaluateHand(m_nDealerHand, m_nDealerCards);
						if (!SayScore(nDealerScore, 1))
						{
							SoundEffects.PlayCardGameSound(156);
						}
						// wait
						// dealer hit OR stand
					}
					else
					{
						m_bOKToShowDealerHoleCard = true;
						m_bDealerPlayingHand = false;
						nPlayerScore = EvaluateHand(m_nPlayerHand1, m_nPlayerCards1);
						bPaidOff = false;
						// bPaidOff records that an insurance sound already played, so an unsplit
						// hand skips its outcome sound below.
						if (IsBlackjack(m_nDealerHand, m_nDealerCards))
						{
							bPaidOff = true;
							//         YES. Insurance pays for blackjack (golly!).
							if (m_nInsuranceBet > 0)
							{
								SoundEffects.PlayCardGameSound(78);
								AddToChipStack(m_nInsuranceBet * 3); // 2:1 plus the stake
							}
							else
							{
								SoundEffects.PlayCardGameSound(67);
							}
						}
						else if (m_nInsuranceBet > 0) // insurance lost
						{
							SoundEffects.PlayCardGameSound(77);
							bPaidOff = true;
						}
						// With no split the hand cannot have busted here, since a bust ends the
						// round during play. A push returns the stake, a dealer win returns
						// nothing but runs the change step, and a player win returns twice the
						// bet: the stake plus even money.
						if (m_nPlayerCards2 == 0)
						{
							// STAND off.
							// player busted to much to have to do this
							// evaluate the bets
							if (nDealerScore == nPlayerScore)
							{
								if (!bPaidOff)
									SoundEffects.PlayCardGameSound(5);
								AddToChipStack(m_nCurrentBet);
							}
							else if (nDealerScore > nPlayerScore)
							{
								if (!bPaidOff)
									SoundEffects.PlayCardGameSound(4);
								AddToChipStack(0);
							}
							else
							{
								if (!bPaidOff)
									SoundEffects.PlayCardGameSound(80); // celebration
								AddToChipStack(m_nCurrentBet * 2);
							}
						}
						else // two hands to evaluate
						{
							// nNetResult adds up the net result over both split hands. Each loss
							// counts -bet/2 and each win +bet/2. The sign only picks the closing
							// sound.
							int nNetResult = 0;
							// STAND off.
							// each hand settles on its own half of the bet: a bust loses, a push returns
							// the half, a win returns double the half (m_nCurrentBet)
							// evaluate the bets
							if (nDealerScore == nPlayerScore)
							{
								// Example: a bet of 10 split to 20; a push on this hand returns
								// 10, and a win returns 20.
								AddToChipStack(m_nCurrentBet / 2);
							}
							else if (nDealerScore > nPlayerScore || nPlayerScore > 21)
							{
								nNetResult = -(m_nCurrentBet / 2);
							}
							else
							{
								nNetResult = m_nCurrentBet / 2;
								AddToChipStack(m_nCurrentBet);
							}
							// Hand 2 is judged the same way against the same dealer total.
							nPlayerScore = EvaluateHand(m_nPlayerHand2, m_nPlayerCards2);
							if (nDealerScore == nPlayerScore)
							{
								AddToChipStack(m_nCurrentBet / 2);
							}
							else if (nDealerScore > nPlayerScore || nPlayerScore > 21)
							{
								nNetResult += -(m_nCurrentBet / 2);
							}
							else
							{
								nNetResult += m_nCurrentBet / 2;
								AddToChipStack(m_nCurrentBet);
							}
							if (nNetResult == 0)
							{
								SoundEffects.PlayCardGameSound(5);
							}
							else if (nNetResult < 0)
							{
								SoundEffects.PlayCardGameSound(4);
								// After a net loss, AddToChipStack(0) only runs the change step.
								AddToChipStack(0);
							}
							else
							{
								SoundEffects.PlayCardGameSound(80); // celebration
							}
						}
						// RESET!
						ClearBettingChips();
						ResetButtonsForStart();
					}
				}
			}
			// Each button acts on release. The flag records the press, and the handler runs on the
			// first frame the button is up again, so holding a button fires it once.
			GamePadState objGamePadState = GamePad.GetState(Globals.PlayerInd);
			if (objGamePadState.Buttons.A == ButtonState.Pressed)
			{
				m_bPressedA = true;
			}
			else
			{
				if (m_bPressedA)
				{
					RespondToAButton();
				}
				m_bPressedA = false;
			}
			if (objGamePadState.Buttons.X == ButtonState.Pressed)
			{
				m_bPressedX = true;
			}
			else
			{
				if (m_bPressedX)
				{
					RespondToXButton();
				}
				m_bPressedX = false;
			}
			if (objGamePadState.Buttons.B == ButtonState.Pressed)
			{
				m_bPressedB = true;
			}
			else
			{
				if (m_bPressedB)
				{
					// B raises the quit overlay, which takes over Update from the next frame.
					ConfirmQuit.Show = true;
				}
				m_bPressedB = false;
			}
			if (m_bGettingBet)
			{
				// Left and right step the chip selection between position 0 ($100) and position 3
				// ($1), once per press. The return skips the play-button input below.
				if (GamePadUpAndDown.IsItLeft())
				{
					if (!m_bPressedLeft && m_nSelectedChip > 0)
					{
						m_nSelectedChip--;
					}
					m_bPressedLeft = true;
				}
				else
				{
					m_bPressedLeft = false;
				}
				if (GamePadUpAndDown.IsItRight())
				{
					if (!m_bPressedRight && m_nSelectedChip < 3)
					{
						m_nSelectedChip++;
					}
					m_bPressedRight = true;
				}
				else
				{
					m_bPressedRight = false;
				}
				return 0;
			} // getting bet
			if (m_bPlayerPlayingHand)
			{
				// allow touches in only the play buttons
				int nSel = m_nSelectedPlay;
				// The play buttons form a 2×2 grid where index = row × 2 + column, matching
				// DrawPlayButtons. From Hit (0), pressing down reaches Double (2).
				int nRow = nSel / 2;
				int nCol = nSel % 2;
				if (GamePadUpAndDown.IsItLeft())
				{
					if (!m_bPressedLeft && nCol > 0)
					{
						nCol--;
					}
					m_bPressedLeft = true;
				}
				else
				{
					m_bPressedLeft = false;
				}
				if (GamePadUpAndDown.IsItRight())
				{
					if (!m_bPressedRight && nCol < 1)
					{
						nCol++;
					}
					m_bPressedRight = true;
				}
				else
				{
					m_bPressedRight = false;
				}
				if (GamePadUpAndDown.IsItUp())
				{
					if (!m_bPressedUp && nRow > 0)
					{
						nRow--;
					}
					m_bPressedUp = true;
				}
				else
				{
					m_bPressedUp = false;
				}
				if (GamePadUpAndDown.IsItDown())
				{
					if (!m_bPressedDown && nRow < 1)
					{
						nRow++;
					}
					m_bPressedDown = true;
				}
				else
				{
					m_bPressedDown = false;
				}
				nSel = nRow * 2 + nCol;
				// A move onto a button the last draw hid is dropped, and the selection stays where
				// it was.
				if (m_bPlayOK[nSel])
				{
					m_nSelectedPlay = nSel;
				}
				return 0;
			} // playing a hand
			// Outside betting and play, the directions only update the held flags and take no
			// action.
			if (GamePadUpAndDown.IsItDown2())
			{
				m_bPressedDown = true;
			}
			else
			{
				m_bPressedDown = false;
			}
			if (GamePadUpAndDown.IsItUp2())
			{
				m_bPressedUp = true;
			}
			else
			{
				m_bPressedUp = false;
			}
			if (GamePadUpAndDown.IsItLeft2())
			{
				m_bPressedLeft = true;
			}
			else
			{
				m_bPressedLeft = false;
			}
			if (GamePadUpAndDown.IsItRight2())
			{
				m_bPressedRight = true;
			}
			else
			{
				m_bPressedRight = false;
			}
			return 0;
		}
		public void Draw(SpriteBatch objSpriteBatch)
		{
			// Draws, in this order, the background, the centred table, the bottom buttons, the
			// three chip piles, the cards, the play buttons during the player's turn, the
			// make-change message and both overlays, so each later item covers the earlier ones.
			objSpriteBatch.Draw(m_objFeltBackground, new Rectangle(0, 0, Globals.ScreenWidth, Globals.ScreenHeight), Color.White);
			int nWidth = m_objSlateTop.Width;
			int nHeight = m_objSlateTop.Height;
			int nX = (Globals.ScreenWidth - nWidth)/2;
			int nY = (Globals.ScreenHeight - nHeight)/2;
			int nTableBottom = nY + nHeight;
			objSpriteBatch.Draw(m_objSlateTop, new Rectangle(nX, nY, nWidth, nHeight), Color.White);

			// draw the buttons, center justified
			int nAllButton = 0;
			for (int nLoop = 0; nLoop < m_objButtons.Length; nLoop++)
			{
				nAllButton += m_objButtons[nLoop].Width;
			}
			// The total width includes 20 px gaps; the row is centred on the screen with its
			// bottom 20 px above y = 648.
			nAllButton += (m_objButtons.Length - 1) * 20;
			int nXCenter = Globals.ScreenWidth/2;
			int nXStart = nXCenter - nAllButton / 2;
			for (int nLoop = 0; nLoop < m_objButtons.Length; nLoop++)
			{
				objSpriteBatch.Draw(m_objButtons[nLoop],
					new Rectangle(nXStart, 648 - m_objButtons[nLoop].Height - 20, m_objButtons[nLoop].Width, m_objButtons[nLoop].Height),
				Color.White);
				// TouchIsInRegion tests the rectangles drawn here.
				m_nButtonX[nLoop] = nXStart;
				m_nButtonY[nLoop] = 648 - m_objButtons[nLoop].Height - 20;
				m_nButtonW[nLoop] = m_objButtons[nLoop].Width;
				m_nButtonH[nLoop] = m_objButtons[nLoop].Height;
				nXStart += m_objButtons[nLoop].Width + 20;
			}
			// Bankroll at x = 198; this is the only pile that gets the selector.
			DrawChips(198, 592 - m_objChips[0].Height - 30, m_nChipCount, objSpriteBatch, true); // player bankroll
			DrawChips(Globals.ScreenWidth / 2 - m_objChips[0].Width * 2 - 5, 592 - m_objChips[0].Height - 30, m_nBetChipCount, objSpriteBatch, false); // bet
			DrawChips(Globals.ScreenWidth / 2 + m_objChips[0].Width * 3 - 5, 592 - m_objChips[0].Height - 30, m_nInsChipCount, objSpriteBatch, false); // insurance
			DrawCards(objSpriteBatch);
			if (m_bPlayerPlayingHand)
			{
				DrawPlayButtons(objSpriteBatch);
			}
			// "make change" message
			if (m_nMakeChangeTime > 0)
			{
				int nXMake = 198;
				int nYMake = nTableBottom - m_objMakeChange.Height - 10 - 180;
				objSpriteBatch.Draw(m_objMakeChange, new Rectangle(nXMake, nYMake, m_objMakeChange.Width, m_objMakeChange.Height), Color.White);
			}
			ConfirmQuit.Draw(objSpriteBatch);
			Insurance.Draw(objSpriteBatch);
		} // draw
		void DrawCards(SpriteBatch objSpriteBatch)
		{
			// Cards are drawn at 1.5× size, and each next card moves right by three quarters of a
			// back's width, half a scaled back, so cards overlap.
			int nXCard = Globals.ScreenWidth / 2 - m_objCards[0].Width * 2 - 50;
			int nYCard = 128;
			// x holds the vertical position and y the horizontal one, as Rectangle(y, x, ...)
			// shows.
			int x = nYCard;
			int y = nXCard;
			for (int nLoop = 0; nLoop < m_nDealerCards; nLoop++)
			{
				// The dealer's first card stays face down until the hole card may be shown.
				if (nLoop == 0 && !m_bOKToShowDealerHoleCard)
				{
					objSpriteBatch.Draw(m_objBacks[m_nCardBack],
							new Rectangle(y, x, m_objBacks[m_nCardBack].Width * 3 / 2, m_objBacks[m_nCardBack].Height * 3 / 2),
						Color.White);
				}
				else
				{
					objSpriteBatch.Draw(m_objCards[m_nDealerHand[nLoop]],
						new Rectangle(y, x, m_objCards[m_nDealerHand[nLoop]].Width * 3 / 2, m_objCards[m_nDealerHand[nLoop]].Height * 3 / 2),
						Color.White);
				}
				y += m_objBacks[0].Width * 3 / 4;
			}
			nYCard = Globals.ScreenHeight / 2;
			x = nYCard;
			y = nXCard;
			if (m_nPlayerCards2 == 0)
			{
				for (int nLoop = 0; nLoop < m_nPlayerCards1; nLoop++)
				{
					objSpriteBatch.Draw(m_objCards[m_nPlayerHand1[nLoop]],
						new Rectangle(y, x, m_objCards[m_nPlayerHand1[nLoop]].Width * 3 / 2, m_objCards[m_nPlayerHand1[nLoop]].Height * 3 / 2),
						Color.White);
					y += m_objBacks[0].Width * 3 / 4;
				}
			}
			else
			{
				// Split hands sit left and right of centre, at -300 and +50. A green arrow at the
				// left of the first card marks the hand in play.
				y = Globals.ScreenWidth / 2 - 300;
				for (int nLoop = 0; nLoop < m_nPlayerCards1; nLoop++)
				{
					objSpriteBatch.Draw(m_objCards[m_nPlayerHand1[nLoop]],
							new Rectangle(y, x, m_objCards[m_nPlayerHand1[nLoop]].Width*3/2, m_objCards[m_nPlayerHand1[nLoop]].Height*3/2),
						Color.White);
					if (nLoop == 0 && m_nWhichSplit == 0)
					{
						objSpriteBatch.Draw(m_objGreenArrow,
							new Rectangle(y - m_objGreenArrow.Width/2, x, m_objGreenArrow.Width/2, m_objGreenArrow.Height/2),
							Color.White);
					}
					y += m_objBacks[0].Width * 3 / 4;
				}
				y = Globals.ScreenWidth / 2 + 50;
				for (int nLoop = 0; nLoop < m_nPlayerCards2; nLoop++)
				{
					objSpriteBatch.Draw(m_objCards[m_nPlayerHand2[nLoop]],
						new Rectangle(y, x, m_objCards[m_nPlayerHand2[nLoop]].Width * 3 / 2, m_objCards[m_nPlayerHand2[nLoop]].Height * 3 / 2),
						Color.White);
					if (nLoop == 0 && m_nWhichSplit == 1)
					{
						objSpriteBatch.Draw(m_objGreenArrow,
							new Rectangle(y - m_objGreenArrow.Width/2, x, m_objGreenArrow.Width/2, m_objGreenArrow.Height/2),
							Color.White);
					}
					y += m_objBacks[0].Width * 3 / 4;
				}
			}
		}
		/// <summary>
		/// Draws the play buttons and records their hit boxes. A button that is not offered gets -1
		/// coordinates and m_bPlayOK false. If it was selected, the selection falls back to Hit.
		/// Double and Split are hidden when the bankroll cannot match the bet.
		/// </summary>
		void DrawPlayButtons(SpriteBatch objSpriteBatch)
		{
			// Buttons sit in a 2×2 grid right of centre: bit 0 of the index picks the column and
			// index / 2 picks the row. Each cell is the button size plus 20 by 30, with 10 px
			// between cells.
			int nXButton = Globals.ScreenWidth / 2 + 110;
			int nYButton = Globals.ScreenHeight / 2 - 140;
			int nWButtonSpace = m_objPlayButtons[0].Width + 20;
			int nHButtonSpace = m_objPlayButtons[0].Height + 30;
			for (int nLoop = 0; nLoop < 4; nLoop++) // 4 possible buttons
			{
				// Reset on every pass, so a button hidden this frame keeps no old position or OK
				// flag.
				m_nButtonX2[nLoop] = -1;
				m_nButtonY2[nLoop] = -1;
				m_bPlayOK[nLoop] = false;
				// Double and Split are hidden together when the bankroll cannot cover the current
				// bet again.
				if (nLoop >= 2 && m_nCurrentBet > MoneyLeftInStack())
				{
					continue;
				}
				if (nLoop == 2 && !CanDoubleDown())
				{
					if (m_nSelectedPlay == 2)
					{
						m_nSelectedPlay = 0;
					}
					continue;
				}
				if (nLoop == 3 && !CanSplit())
				{
					if (m_nSelectedPlay == 3)
					{
						m_nSelectedPlay = 0;
					}
					continue;
				}
				m_bPlayOK[nLoop] = true;
				int nX = nXButton + (nLoop & 1) * (nWButtonSpace + 10);
				int nY = nYButton + nLoop / 2 * (nHButtonSpace + 10);
				// Buttons are stretched to the cell size, and the hit box below records that same
				// rectangle.
				objSpriteBatch.Draw(m_objPlayButtons[nLoop],
					new Rectangle(nX, nY, nWButtonSpace, nHButtonSpace),
				Color.White);
				m_nButtonX2[nLoop] = nX;
				m_nButtonY2[nLoop] = nY;
				m_nButtonW2[nLoop] = nWButtonSpace;
				m_nButtonH2[nLoop] = nHButtonSpace;
				if (nLoop == m_nSelectedPlay)
				{
					objSpriteBatch.Draw(m_objPlaySelector,
						new Rectangle(nX-3, nY-4, m_objPlaySelector.Width + 20, m_objPlaySelector.Height + 30),
					Color.White);
				}
			}
		} // DrawPlayButtons
		void DrawChips(int xo, int yo, int[] nChipCount, SpriteBatch objSpriteBatch, bool bDrawSelector)
		{
			// Draws four columns, from $100 on the left to $1 on the right, each chip 5 px above
			// the last. The selector goes only on the bankroll pile and only while betting.
			// Because y ends above the last chip drawn, the selector sits on top of the stack.
			for (int nLoop = 0; nLoop < 4; nLoop++)
			{
				int x = xo + nLoop * (m_objChips[3 - nLoop].Width + 3);
				int y = yo;
				for (int nLoop2 = 0; nLoop2 < nChipCount[3 - nLoop]; nLoop2++)
				{
					objSpriteBatch.Draw(m_objChips[3 - nLoop],
						new Rectangle(x, y, m_objChips[3 - nLoop].Width, m_objChips[3 - nLoop].Height),
						Color.White);
					y -= 5;
				}
				if (m_bGettingBet)
				{
					if (bDrawSelector && m_nSelectedChip == nLoop)
					{
						objSpriteBatch.Draw(m_objChipSelector, new Rectangle(x - 4, y - 2, m_objChipSelector.Width, m_objChipSelector.Height), Color.White);
					}
				}
			}
		}// DrawChips()
		void DrawWideChips(int xo, int yo, int[] nChipCount, SpriteBatch objSpriteBatch, bool bDrawSelector)
		{
			// Same layout with each column nExtraWidth wider and the chips stretched to match, and
			// no selector; TouchOnChipStack uses this spacing.
			for (int nLoop = 0; nLoop < 4; nLoop++)
			{
				int x = xo + nLoop * (m_objChips[3 - nLoop].Width + 3 + nExtraWidth);
				int y = yo;
				for (int nLoop2 = 0; nLoop2 < nChipCount[3 - nLoop]; nLoop2++)
				{
					objSpriteBatch.Draw(m_objChips[3 - nLoop],
						new Rectangle(x, y, m_objChips[3 - nLoop].Width + nExtraWidth, m_objChips[3 - nLoop].Height),
						Color.White);
					y -= 5;
				}
			}
		}// DrawWideChips()
	} // class
} // namespace
