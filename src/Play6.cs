/*
 * Runs a skeet-shooting match in which, after a countdown, a PULL sound plays and one of two clay
 * pigeons is launched, and the player aims a gamepad-driven reticle and fires up to two shells at
 * it. Update advances the timers, launches and retires clays, reads buttons and moves the reticle.
 * Draw lays out the background, buttons, reticle, clays, shells and text, and stores the reticle
 * bounds and button rectangles that the next Update and TouchIsInRegion read. Load must run before
 * either. ResetMe, triggered by releasing X, starts a 20-clay match.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
namespace SylaVio {
	class Play6 {
			private string m_strGameOver = string.Empty;
			private int m_nClayStart;
			private int m_nScore;
			private int m_nHighScore;
			/// <summary>
			/// Passed unchanged to ClayPigeon.checkHit on every shot.
			/// </summary>
			private int m_nAccuracy = 22;
			private Random rnd = new Random();
			/// <summary>
			/// Milliseconds left before the next PULL. It starts at 0, so no clay launches until
			/// ResetMe sets it to 2000.
			/// </summary>
			private int m_nPullTime;
			/// <summary>
			/// Rounds played in the match; the match ends once the clay of round 20 has finished.
			/// </summary>
			private int m_nMatchCounter;
			private int m_nShellsRemaining;
			private int m_nLevel;
			private Texture2D m_objSlateTop;
			private Texture2D m_objReticle;
			private SpriteFont myFont;
			private bool m_bPressedA;
			private bool m_bPressedB;
			private bool m_bPressedY;
			private bool m_bPressedX;
			private bool m_bPressedLeft;
			private bool m_bPressedRight;
			private bool m_bPressedUp;
			private bool m_bPressedDown;
			private bool m_bPressedLeftStick;
			private bool m_bPressedRightStick;
			private int m_nSelectedSquare;
			/// <summary>
			/// 0 when no clay is in flight, otherwise one more than the index of the clay in flight
			/// (1 means m_objClays[0], 2 means m_objClays[1]).
			/// </summary>
			private int m_nClaysLaunched;
			private int m_nRetX;
			private int m_nRetY;
			/// <summary>
			/// Reticle clamp limits, recomputed by every Draw and used by the following Update.
			/// </summary>
			private int m_nRetBoundsLeft;
			private int m_nRetBoundsRight;
			private int m_nRetBoundsTop;
			private int m_nRetBoundsBottom;
			/// <summary>
			/// Milliseconds gathered toward the next clay step.
			/// </summary>
			private int m_nClayTime;
			private Texture2D m_objShotgunShell;
			private bool m_bGameStarted;
			private Texture2D[] m_objButtons = new Texture2D[2];
			private int[] m_nButtonX = new int[3];
			private int[] m_nButtonY = new int[3];
			private int[] m_nButtonW = new int[3];
			private int[] m_nButtonH = new int[3];
			private ClayPigeon[] m_objClays = new ClayPigeon[2];

			private string m_strInstructions1 = "Before the clays launch";
			private string m_strInstructions2 = "you will hear PULL.";
			private string m_strInstructions3 = "Aim the reticle with left";
			private string m_strInstructions4 = "and right sticks.";
			private string m_strInstructions5 = "You have two shells";
			private string m_strInstructions6 = "for each clay.";

			/// <summary>
			/// Starts a fresh match but keeps m_nHighScore. Clearing m_strInstructions1 hides all
			/// six instruction lines, because Draw tests only the first.
			/// </summary>
			private void ResetMe()
			{
				m_strInstructions1 = string.Empty;
				m_nScore = 0;
				m_strGameOver = string.Empty;
				m_nPullTime = 2000;
				m_nMatchCounter = 0;
				m_nShellsRemaining = 2;
				m_nLevel = 0;
				m_nClaysLaunched = 0;

				if( !m_bGameStarted ) {
					m_objButtons[2] = Game1.m_objGame.Content.Load<Texture2D>("TicTacToe\\TicButtonX");
				}
				m_bGameStarted = true;
			}

			public void Load(ContentManager objContentManager) {
				m_objClays[0] = new ClayPigeon();
				m_objClays[1] = new ClayPigeon();
				m_objShotgunShell = objContentManager.Load<Texture2D>("Skeet\\ShotgunShell");
				m_objReticle = objContentManager.Load<Texture2D>("Reaction\\Reticle");
				m_objSlateTop = objContentManager.Load<Texture2D>("Skeet\\SkeetBackground");
				myFont = objContentManager.Load<SpriteFont>("SpriteFont5");
				// Replaces the two-slot array with a three-slot one so the start button fits.
				m_objButtons = new Texture2D[3];
				m_objButtons[0] = objContentManager.Load<Texture2D>("Skeet\\FireButton");
				m_objButtons[1] = objContentManager.Load<Texture2D>("TicTacToe\\TicButtonB");
				m_objButtons[2] = objContentManager.Load<Texture2D>("Reaction\\StartButton");
				// Puts the reticle's top-left corner at the screen centre.
				m_nRetX = Globals.ScreenWidth / 2;
				m_nRetY = Globals.ScreenHeight / 2;
			}

			/// <summary>
			/// Returns a one-based button number, or 0 for a miss, from the button rectangles that
			/// Draw stored.
			/// </summary>
			public int TouchIsInRegion(TouchLocation touch) {
				for( int i = 0; i < 2; i++ ) {
					if( touch.Position.X >= m_nButtonX[i] && touch.Position.Y >= m_nButtonY[i] &&
						touch.Position.X <= m_nButtonX[i] + m_nButtonW[i] && touch.Position.Y <= m_nButtonY[i] + m_nButtonH[i] ) {
							return i + 1;
					}
				}
				return 0;
			}
			public int TouchIsOnPuzzleSquare(TouchLocation touch) {
				// No squares exist in this game, so every touch is a miss here.
				return 0;
			}

			private void Fire( int x, int y ) {
				// With no shells left the shot is ignored; otherwise a shell is spent even on a
				// miss.
				if( m_nShellsRemaining <= 0 ) {
					return;
				}
				m_nShellsRemaining--;
				SoundEffects.PlayGun();

				if( m_nClaysLaunched > 0 ) {
					// Only the clay in flight is tested. A hit scores 50 + 50 per level, giving
					// 50, 100 or 150 at levels 0, 1 and 2.
					if( m_objClays[m_nClaysLaunched - 1].checkHit( x, y, m_nAccuracy) == 1 ) {
						m_nScore+=50 + m_nLevel * 50;
					}
				}
			}
			public int Update(GameTime objGameTime) {
				// While the quit dialog shows, nothing else advances; Update returns 1 only when
				// the dialog does.
				if( ConfirmQuit.Show ) {
					int nResult = ConfirmQuit.Update( objGameTime );
					if( nResult == 1 ) {
						return 1;
					}
					return 0;
				}
				m_nClayTime += objGameTime.ElapsedGameTime.Milliseconds;
				// Clays step only after more than 20 ms has built up. At 16 ms frames, 16 is not
				// enough but 32 is, so they step every second frame.
				if( m_nClayTime > 20 ) {
					m_nClayTime = 0;
					m_objClays[0].update();
					m_objClays[1].update();
				}
				if( m_nPullTime > 0 ) {
					m_nPullTime -= objGameTime.ElapsedGameTime.Milliseconds;
					if( m_nPullTime <= 0 ) {
						m_nMatchCounter++;
						SoundEffects.PlayPull();
						m_nShellsRemaining = 2;
						// rnd.Next() & 1 is 0 or 1, so one clay is picked at random: 1 sends the
						// left clay from 400 px left of centre toward the centre, and 2 sends the
						// right clay from just right of centre.
						m_nClaysLaunched = 1 + ( rnd.Next() & 1 );
						m_nClayStart = 0;
						if( m_nClaysLaunched == 1 ) {
							m_objClays[0].start( m_nLevel, Globals.ScreenWidth / 2 - 400, Globals.ScreenWidth / 2 - 10, Globals.ScreenWidth / 2 );
						}
						else {
							m_objClays[1].start( m_nLevel, Globals.ScreenWidth / 2 + 10, Globals.ScreenWidth / 2 + 400, Globals.ScreenWidth / 2 );
						}
						
					}
				}
				else if( m_nClaysLaunched > 0 ) {
					m_nClayStart += objGameTime.ElapsedGameTime.Milliseconds;
					// Zeroing the shells when the clay finishes stops any firing until the next
					// PULL refills them.
					if( m_objClays[m_nClaysLaunched-1].getState() == ClayPigeon.INACTIVE ) {
						m_nClaysLaunched = 0;
						m_nShellsRemaining = 0;
						if( m_nMatchCounter < 20) {
							SoundEffects.PlayCock();
							m_nPullTime = 2000;
							// Level changes at rounds 10 and 15 speed up the clays of the later
							// rounds through start.
							if( m_nMatchCounter == 10 ) {
								m_nLevel = 1;
							}
							else if( m_nMatchCounter == 15 ) {
								m_nLevel = 2;
							}
						}
						else {
							// Draw appends this text to the score line.
							m_strGameOver = "-Match Over";
							if( m_nScore > m_nHighScore ) {
								m_nHighScore = m_nScore;
							}
						}
					}
				}

				// Input handling
				GamePadState padState = GamePad.GetState(Globals.PlayerInd);

				if( padState.Buttons.A == ButtonState.Pressed ) {
					// Fires only on the frame A goes down, so holding A shoots once. The shot
					// lands at the reticle's centre.
					if( !m_bPressedA ) {
						Fire(m_nRetX + m_objReticle.Width/2,m_nRetY + m_objReticle.Height/2);
					}
					m_bPressedA = true;
				}
				else {
					m_bPressedA = false;
				}


				if( padState.Buttons.X == ButtonState.Pressed ) {
					m_bPressedX = true;
				}
				else {
					// X and B act on release rather than on press.
					if( m_bPressedX ) {
						ResetMe();
					}
					m_bPressedX = false;
				}

				if( padState.Buttons.B == ButtonState.Pressed ) {
					m_bPressedB = true;
				}
				else {
					if( m_bPressedB ) {
						
						ConfirmQuit.Show = true;
					}
					m_bPressedB = false;
				}


				// Each direction the helper reports moves the reticle 15 px per frame, clamped to
				// the bounds from the last Draw.
				if( GamePadUpAndDown.IsItDown4() ) {
					m_nRetY += 15;
					if( m_nRetY > m_nRetBoundsBottom ) {
						m_nRetY = m_nRetBoundsBottom;
					}
				}
				if( GamePadUpAndDown.IsItUp4() ) {
					m_nRetY -= 15;
					if( m_nRetY < m_nRetBoundsTop ) {
						m_nRetY = m_nRetBoundsTop;
					}
				}
				if( GamePadUpAndDown.IsItLeft4() ) {
					m_nRetX -= 15;
					if( m_nRetX < m_nRetBoundsLeft ) {
						m_nRetX = m_nRetBoundsLeft;
					}
				}
				if( GamePadUpAndDown.IsItRight4() ) {
					m_nRetX += 15;
					if( m_nRetX > m_nRetBoundsRight ) {
						m_nRetX = m_nRetBoundsRight;
					}
				}

				return 0;
			}
			public void Draw(SpriteBatch objSpriteBatch) {
				int nTopWidth = m_objSlateTop.Width;
				int nTopHeight = m_objSlateTop.Height;
				// Centres the backdrop; for example, a 1000-px-wide texture on a 1280-px screen
				// gives nX = 140.
				int nX = (Globals.ScreenWidth - nTopWidth) / 2;
				int nY = (Globals.ScreenHeight - nTopHeight) / 2;

				m_nRetBoundsLeft = nX;
				m_nRetBoundsRight = nX + nTopWidth - m_objReticle.Width;
				m_nRetBoundsTop = nY;
				m_nRetBoundsBottom = nY + nTopHeight + m_objReticle.Height;

				objSpriteBatch.Draw(m_objSlateTop,new Rectangle(nX,nY,nTopWidth,nTopHeight),Color.White);
				if( m_bGameStarted ) {
					if( m_nHighScore > 0 ) {
						objSpriteBatch.DrawString(myFont, string.Format("Score:{0}, High:{1}{2}", m_nScore, m_nHighScore, m_strGameOver), new Vector2(nX, nY-10), Color.Black);
					}
					else {
						objSpriteBatch.DrawString(myFont, string.Format("Score:{0}{1}", m_nScore, m_strGameOver), new Vector2(nX, nY-10), Color.Black);
					}
				}

				// Row width is the sum of the button widths plus 20-px gaps. Three 100-px buttons
				// give 340, so the row starts 170 px left of centre.
				int nWidth = 0;
				for( int i = 0; i < m_objButtons.Length; i++ ) {
					nWidth += m_objButtons[i].Width;
				}
				nWidth += (m_objButtons.Length -1) * 20;
				int nAnchor = Globals.ScreenWidth / 2;
				int nStartX = nAnchor - (nWidth) / 2;

				// Overrides the earlier bottom bound so the reticle stays above the button row,
				// which sits 20 px above y 648.
				m_nRetBoundsBottom =  648 - m_objButtons[0].Height - 20 - m_objReticle.Height;
				// Now, the buttons

				for( int i = 0; i < m_objButtons.Length; i++ ) {
					objSpriteBatch.Draw(m_objButtons[i],new Rectangle(nStartX, 648 - m_objButtons[i].Height - 20, m_objButtons[i].Width, m_objButtons[i].Height), Color.White);
					// TouchIsInRegion tests the rectangles drawn here.
					m_nButtonX[i] = nStartX;
					// TouchIsInRegion checks only the first two of these stored rectangles.
					m_nButtonY[i] = 648 - m_objButtons[i].Height - 20;
					m_nButtonW[i] = m_objButtons[i].Width;
					m_nButtonH[i] = m_objButtons[i].Height;
					nStartX += m_objButtons[i].Width + 20;
				}

				objSpriteBatch.Draw(m_objReticle,new Rectangle(m_nRetX,m_nRetY, m_objReticle.Width,m_objReticle.Height),Color.White);

				m_objClays[0].Draw(objSpriteBatch,m_nRetBoundsBottom);
				m_objClays[1].Draw(objSpriteBatch, m_nRetBoundsBottom);

				// Draws one shell icon per remaining shell, 20 px apart, near the right bound.
				for( int i = 0; i < m_nShellsRemaining; i++ ) {
					objSpriteBatch.Draw(m_objShotgunShell,new Rectangle(m_nRetBoundsRight - 40 + i * 20,m_nRetBoundsBottom-30, m_objShotgunShell.Width,m_objShotgunShell.Height),Color.White);
				}

				if( m_strInstructions1.Length > 0 ) {
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 140, m_strInstructions1);
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 200, m_strInstructions2);
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 260, m_strInstructions3);
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 320, m_strInstructions4);
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 380, m_strInstructions5);
					BitmapFont.DrawCenteredString(objSpriteBatch, Globals.ScreenWidth / 2, 440, m_strInstructions6);
				}

				// Drawn last, so the quit dialog overlays the game.
				ConfirmQuit.Draw(objSpriteBatch);
			}
		}
	}
