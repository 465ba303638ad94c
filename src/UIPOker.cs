/*
 * Drives the card-table view for up to Desk.maxPlayerCount seats of five cards each: it deals
 * cards with flying animations, reveals values and hand patterns, lays cards out, and works out
 * the local player's hand automatically. Start records each seat's card slots, and a coroutine
 * collects their Pk components into allPokerValue, which nearly every other method indexes by seat
 * and then card. A deal runs StartSendPoker, then SendPoker, then one listFaPaiAni per seat, and
 * each flight ends in OnSendPokerFinish; sendPokerIndex carries the next card slot between deals.
 * AutoPeiPai looks for three cards summing to a multiple of ten, after checking the special hands
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


public class UIPoker : MonoBehaviour
{
		public static UIPoker Self;

		/// <summary>
		/// Result of AutoPeiPai: the hand type found and the cards in display order, with the three
		/// that make ten first for an ordinary split.
		/// </summary>
		public class AutoChuPai
		{
				public Paitype chutype; //要出牌牌型 

				public List<Pk> chupailist = new List<Pk> (); //出牌

				public List<Pk> niulist = new List<Pk> (); //炸弹判断


		}

		//存放桌面所有玩家的牌值,0-玩家名称，1-0-4表示的具体的牌值
		private List<Pk>[] allPokerValue = new List<Pk>[Desk.maxPlayerCount];

		//存放桌面玩家的牌型
		private byte[] allPokerPattern = new byte[Desk.maxPlayerCount];

		//存储每个玩家位置的位置
		private List<Vector3>[] allPokerPos = new List<Vector3>[Desk.maxPlayerCount];

		/// <summary>
		/// Holds the same slot positions as allPokerPos; used only as the flight targets while
		/// dealing, while allPokerPos is used when the rub animation puts the hand back.
		/// </summary>
		private List<Vector3>[] sendPokerPos = new List<Vector3>[Desk.maxPlayerCount];

		public GameObject objPokerForClone;
	
		private UIPatternType[] spPattern = new UIPatternType[Desk.maxPlayerCount];

		/// <summary>
		/// Number of card slots already dealt per seat, so the next flight starts at this slot;
		/// Init and CommitShowPoker reset it to zero, and ShowPoker and ShowPokerValue overwrite
		/// it.
		/// </summary>
		private byte sendPokerIndex;

		private Transform[] tfPlayer = new Transform[Desk.maxPlayerCount];
	
		/// <summary>
		/// Pool of flying cards parked off screen and ready for reuse; objPokerForFlying below
		/// holds the ones currently used by a deal.
		/// </summary>
		private BetterList<GameObject> objPokerForFly = new BetterList<GameObject> ();

		private List<GameObject> objPokerForFlying = new List<GameObject> ();
	
		//存储自己的手牌
		private List<int> myPokerValue = new List<int> ();

		//牌的间距(自己的牌)
		private int selfPokerDistance = 110;

		//牌的间距（别人的牌）
		private int othersPokerDistance =40	;
	
		// Use this for initialization
		void Start ()
		{
				// Only the first instance becomes Self and builds the tables; a later instance
				// skips all setup.
				if (Self == null) {
						Self = this;
						//取得每个玩家面板位置
						for (int i = 0; i < Desk.maxPlayerCount; i++) {
								tfPlayer [i] = transform.Find ("Player" + i);
						}
			
						for (int i = 0; i < Desk.maxPlayerCount; i++) {
								allPokerValue [i] = new List<Pk> ();
								allPokerPos [i] = new List<Vector3> ();
								sendPokerPos [i] = new List<Vector3> ();
								for (int j = 0; j < 5; j++) {
										// Each seat must have children named Poker0 to Poker4
										// under a Poker node, or Find returns null and the next
										// line throws.
										Transform tf = tfPlayer [i].Find ("Poker/Poker" + j);
					
										// The slot is reparented to this transform for a moment so
										// its localPosition is read in this object's space, then
										// put back under its own parent.
										Transform tempTfParent = tf.parent;
										tf.parent = transform;
					
										Vector3 pos = tf.localPosition;
										allPokerPos [i].Add (pos);
										sendPokerPos [i].Add (pos);
					
										tf.parent = tempTfParent;
								}
				
								// Each seat panel also needs a PatternType child carrying
								// UIPatternType; it stays hidden until a pattern is shown.
								spPattern [i] = tfPlayer [i].FindChild ("PatternType").GetComponent<UIPatternType> ();
								spPattern [i].gameObject.SetActive (false);
						}
						//生成牌
						StartCoroutine (CreateDeskPoker ());
				}
		}

		public void Init ()
		{
				myPokerValue.Clear ();
				sendPokerIndex = 0;
				for (int i = 0; i < Desk.maxPlayerCount; i++) {
						//存储每个玩家的牌型
						spPattern [i].gameObject.SetActive (false);
						//存储每个玩家的牌的脚本
						List<Pk> lsUiPk = allPokerValue [i];
						// Resets every collected card, restores its depth from its slot index and
						// sets TurnRound true, whatever the seat.
						for (int j = 0; j < lsUiPk.Count; j++) {
								Pk item = lsUiPk [j];
								item.Init ();
								item.resetDepth (j);
								item.TurnRound = true;
				
				
						}
				}
		
				ResetHandPokerPosition ();
				clearFlyingPoker ();
		}
	
		/// <summary>
		/// Waits one frame before reading the Pk components; the lists stay empty until it runs, so
		/// card methods called before then find no entries.
		/// </summary>
		private IEnumerator CreateDeskPoker ()
		{
				yield return null;
				for (int i = 0; i < Desk.maxPlayerCount; i++) {
						for (byte j = 0; j < 5; j++) {
								GameObject deskPai = tfPlayer [i].Find ("Poker/Poker" + j).gameObject;
								bool showBack = true;
								// Seat 0 gets TurnRound false and every other seat true; all cards
								// start hidden until a deal makes them visible.
								if (i == 0) {
										showBack = false;
								}
								Pk ui_pk = deskPai.transform.GetComponent<Pk> ();
								ui_pk.resetDepth (j);
								ui_pk.Visible = false;
								ui_pk.TurnRound = showBack;
								allPokerValue [i].Add (ui_pk);
						}
				}
				yield return 0;
		}
	
		/// <summary>
		/// 显示每个玩家的扑克牌
		/// </summary>
		public void StartSendPoker (List<int> pokerValue, List<byte> currPlayer, byte pokerNum)
		{
				// A one-card deal keeps the table as it is and appends to the existing hand; any
				// other count clears the table first.
				if (pokerNum != 1) {
						Init (); 
				}
				// Values accumulate, so after a three-card deal and then a one-card deal
				// myPokerValue holds four entries.
				myPokerValue.AddRange (pokerValue);
				StartCoroutine (SendPoker (currPlayer, pokerNum));
		}
	
		//每次发牌前，清除背景牌的样子和牌型的spriate 
		private IEnumerator SendPoker (List<byte> siteIds, byte pokerNum)
		{
				// Sorts the caller's list in place before it is reordered below.
				siteIds.Sort ();
				string ss = string.Empty;
				for (int ii = 0; ii < siteIds.Count; ii++) {
						ss = ss + siteIds [ii] + " ";
				}
				


				// The local player's values are written before any card flies, so a card that is
				// flipped open on landing already shows its value.
				SetPokerValue (Desk.Me.PlayerIndex, myPokerValue);

				float moveTime = 0.16f;

				// Starts one dealing coroutine per seat, 0.1 seconds apart; each gets the same
				// reordered list and its own position j in it.
				for (int j = 0; j < siteIds.Count; j++) {
						yield return new WaitForSeconds (0.1f);
						//按照位置顺时针发牌
			
						byte[] sortIndex = new byte[]{ 0, 5, 3, 1, 2, 4 };

						List<byte> newSiteId = new List<byte> ();
			
						for (int i = 0; i < sortIndex.Length; i++) {
								for (int jj = 0; jj < siteIds.Count; jj++) {
										if (siteIds [jj] == sortIndex [i]) {
												newSiteId.Add (sortIndex [i]);
										}
								}
						}
			
		
						StartCoroutine (listFaPaiAni (newSiteId, moveTime, pokerNum, j));
				}
		
				// After a fixed one second every leftover flying card is parked, the dealt count
				// moves forward and the server is told the cards arrived; a longer animation is
				// cut short by the parking.
				yield return new WaitForSeconds(1f);
				//清除掉牌堆里面所有的牌
				clearFlyingPoker();
				//计算当前发牌的张数
				sendPokerIndex += pokerNum;
		
				//发送客户端拿到牌的消息
				
				GameMsg.Self.SendMsg_4_22 ();
		}

		private IEnumerator listFaPaiAni (List<byte> siteIds, float moveTime, int pokerNum, int siteOrder)
		{
				//从当前的pokerIndex开始，到发牌结束，都依次执行下面的过程
				for (int k = sendPokerIndex; k < sendPokerIndex+pokerNum; k++) {
						// The slot index is capped at 5.
						if (k > 5) {
								k = 5;
						}
						// Every flight in this coroutine goes to the seat at position siteOrder of the
						// reordered list, so each call deals all pokerNum cards to one seat.
						byte playerIndex = siteIds [siteOrder];

						GameObject flyGo;
						//重用超出屏幕的飞行纸牌
						if (objPokerForFly.size > 0) {
								// Reuses a parked card when one exists and clones the template
								// only when the pool is empty.
								flyGo = objPokerForFly.Pop ();
						} else {
								flyGo = Instantiate (objPokerForClone);
						}
						flyGo.transform.parent = transform;
						// Flying cards start at the table centre at a reduced scale and grow to
						// full size only when headed for seat 0.
						flyGo.transform.localScale = Vector3.one * 0.72f * 0.75f;
						flyGo.transform.localPosition = Vector3.zero;
						objPokerForFlying.Add (flyGo);
                        
						//按照顺序轮流发牌给每个玩家
						Debug.Log("开始发牌index"+playerIndex+"pokerIndex"+k);

					
                            
						// The iTween callback calls moveComplete with this same card when the
						// flight ends.
						iTween.moveTo (flyGo, moveTime, 0, sendPokerPos [playerIndex] [k], null, "moveComplete", flyGo);
                        
                        
						iTween.scaleTo (flyGo,moveTime,0,playerIndex==0?Vector3.one:Vector3.one*0.72f);


						//每一个paipos 都添加一个动画
						StartCoroutine (OnSendPokerFinish (siteIds, moveTime, flyGo, siteOrder, k));
						SoundHelper.Self.PlayOneShot("fapai",SoundType.uiSound);
						yield return new WaitForSeconds(0);
				}
		}
	
	
	
		/// <summary>
		/// Parks a card at x 1000 and returns it to the pool; a card already at x 1000 is left
		/// alone, so the callback, OnSendPokerFinish and clearFlyingPoker can all reach the same
		/// card without it being pooled twice.
		/// </summary>
		void moveComplete (GameObject poker)
		{
				if (poker.transform.localPosition.x != 1000f) {
						Debug.Log("重置牌");
						poker.transform.localPosition = new Vector3 (1000f, 0);
						if (!objPokerForFly.Contains (poker)) {
								objPokerForFly.Add (poker);
						}
				}
		}

		void clearFlyingPoker ()
		{
				// Parks every card from the current deal, including ones still in flight, then
				// forgets them.
				objPokerForFlying.ForEach ((poker) => {
						moveComplete (poker);
				});	
				objPokerForFlying.Clear ();
		}
	
		/// <summary>
		/// Runs for the flight time of one card, then shows the matching table card in place of the
		/// flying one.
		/// </summary>
		IEnumerator OnSendPokerFinish (List<byte> siteIds, float time, GameObject poker, int siteOrder, int pokerIndex)
		{
				yield return new WaitForSeconds(time);
				Debug.Log("显示牌");
            
				allPokerValue [siteIds [siteOrder]] [pokerIndex].Visible = true;
            
				// For seat 0, when isLook is false, only the first openNumWhileSendPoker cards
				// play the flip animation as they land.
				if (siteIds [siteOrder] == 0 && !GameRun.Self.isLook && pokerIndex < UIGlobal.openNumWhileSendPoker)//看牌逻辑
				{
						allPokerValue [0] [pokerIndex].fanPaiAni();

				}
				
				
				moveComplete(poker);
				
		
		}



		/// <summary>
		/// 提交显示牌
		/// </summary>
		public void CommitShowPoker ()
		{
				// Sends the commit message and resets the dealt count, so the next deal starts
				// from slot 0.
				UICommitPoker.Self.Hide ();
				GameMsg.Self.SendMsg_4_24 ();
				sendPokerIndex = 0;	
		}

		/// <summary>
		///初始化手牌牌之间距离
		/// </summary>
		public void ResetHandPokerPosition (byte playerIndex = 255)
		{
				// Passing 255 lays out every seat; any other value lays out just that seat.
				if (playerIndex != 255) {		
						List<Pk> lsPk = allPokerValue [playerIndex];	
			
				 
						for (int i = 0; i < lsPk.Count; i++) {
								int pokerDistance = playerIndex == 0 ? selfPokerDistance : othersPokerDistance;	
								Pk poker = lsPk [i];
								// Slot 2 sits at x 0 and the rest spread evenly around it: with a
								// spacing of 110, seat 0 gets -220, -110, 0, 110, 220; other seats
								// with 40 get -80 to 80.
								poker.transform.localPosition = new Vector3 (pokerDistance * (i - 2), 0);//自己的手牌位置 
						
						}
			
			
				}
		else {
						for (int i = 0; i < Desk.maxPlayerCount; i++) {
								List<Pk> lsPk = allPokerValue [i];	
				 
								for (int j = 0; j < lsPk.Count; j++) {
										int pokerDistance = i == 0 ? selfPokerDistance : othersPokerDistance;	
										Pk poker = lsPk [j];
										poker.transform.localPosition = new Vector3 (pokerDistance * (j - 2), 0);//自己的手牌位置 
								}
						}
				}
		}
	

		/// <summary>
		/// 显示牌值
		/// </summary>
		/// <param name="pokerValues">Poker values.</param>
		public void SetPokerValue (byte playerIndex, List<int> pokerValues)
		{
				// Indexes above 100, such as the 255 used for no seat, are ignored.
				if (playerIndex > 100) {
						return;
				}
				// The value list must not be longer than the seat's card list, or indexing throws.
				for (int i = 0; i < pokerValues.Count; i++) {
						print("SetPokerValue playerIndex:"+playerIndex+" i:"+i);
						allPokerValue [playerIndex] [i].RealVal = pokerValues [i];
                
						if (i < UIGlobal.openNumWhileSendPoker)//看牌逻辑
						{
								allPokerValue [playerIndex] [i].TurnRound = false;
						}
                    
				}
		}
	
		public void SetAllPokerBack (byte _pokerBackColor)
		{
				for (int i = 0; i < allPokerValue.Length; i++) {
						for (int j = 0; j < allPokerValue [i].Count; j++) {
								allPokerValue [i] [j].SetPokerBack (_pokerBackColor);
						}
			
				}
		}
	

		/// <summary>
		/// 显示牌值和设置未发牌前的牌型和位置
		/// </summary>
		/// <param name="pokerValues">Poker values.</param>
		public void ShowPokerValue (byte playerIndex, byte pokerPattern, List<int> pokerValues,bool isShowPoker=false,bool isGameEnd=false,bool isReconnect=false,bool hadShowPoker=true)
		{
				// Writes each value and decides per card whether it turns face up, by who owns the
				// seat.
				for (int i = 0; i < pokerValues.Count; i++) {
						allPokerValue [playerIndex] [i].RealVal = pokerValues [i];
			
						if (isShowPoker) {
								allPokerValue [playerIndex] [i].Visible =true;
						}
						if (playerIndex == Desk.Me.PlayerIndex) {

								// For the local player, hadShowPoker opens every card; otherwise
								// only play type 3 opens cards, and then only the first
								// openNumWhileSendPoker or all at game end.
								if (hadShowPoker || Desk.Playtype == 3) {
										if (i < UIGlobal.openNumWhileSendPoker || isGameEnd || hadShowPoker) {
												allPokerValue [playerIndex] [i].TurnRound = false;
										}
								}
						}
						else if (playerIndex != GameRun.Self.bankerIndex)
						{
							
								// Any other seat except the banker opens its first
								// openNumWhileSendPoker cards, or all of them at game end or on
								// reconnect.
								if (i < UIGlobal.openNumWhileSendPoker || isGameEnd || isReconnect) {
										allPokerValue [playerIndex] [i].TurnRound = false;
								}
								
						}
						else//庄家玩法
						{

							
								// The banker's cards, when the banker is not the local player,
								// open only on a reconnect after game end or when every player is
								// forced to show.
								if (isGameEnd&&isReconnect) {
									//重连游戏结束，亮牌
										
										GameModel.Self.hadShowBankerPoker = true;//重连，必须设置为true，否则亮牌界面重播的话，庄家手牌后面就隐藏了（庄家从来没有提交显示手牌）

										allPokerValue[playerIndex][i].TurnRound = false;

								}
								else if (GameModel.Self.isAllPlayerShowPoker)//时间到，强制所有玩家摊牌
								{
									
										GameModel.Self.hadShowBankerPoker = true;//开牌的标志
										
										allPokerValue[playerIndex][i].TurnRound = false;
									
								}
								
								
								
						}

						UnityEngine.MonoBehaviour.print("ShowPokerValue playerIndex:" + playerIndex + " i:" + i);
				}
		
				// A pattern of 255 updates values only and leaves the pattern and layout
				// untouched.
				if (pokerPattern != 255) {
						//设置牌型
						SetPokerPattern (playerIndex, pokerPattern);
			
			
						if (hadShowPoker) {
								// The layout is shifted for every seat except a banker who is
								// someone else; the banker layout for another player is left as
								// dealt.
								if (playerIndex != GameRun.Self.bankerIndex || playerIndex==Desk.Me.PlayerIndex) {
										//设置手牌的位置
										SetPokerPosition (playerIndex, pokerPattern);
								}
				
				
								//显示牌型   
								if (playerIndex != GameRun.Self.bankerIndex) {
										ShowPokerPattern (playerIndex);
								}
								else {
				
										//设置庄家牌型之间的位置
										if (hadShowPoker) {
												// The banker's pattern is shown only to the banker
												// or when everyone is forced to show; otherwise tip
												// 6 is shown over that seat.
												if (playerIndex == Desk.Me.PlayerIndex || GameModel.Self.isAllPlayerShowPoker)
												{
													ShowPokerPattern(playerIndex);
												}else//其他玩家的显示看不清楚
												{

														UIGameTips.Self.ShowPlayerTips(playerIndex, 6);
												}
										}
										else {
												UIGameTips.Self.ShowPlayerTips (playerIndex, 6);
										}
								}
						}
				}


				// Records the number of values as the dealt count, so after a full reveal of five
				// cards a later deal would start at slot 5.
				sendPokerIndex = (byte)pokerValues.Count;
		}


		/// <summary>
		/// 显示玩家的牌
		/// </summary>
		/// <param name="playerIndex">Player index.</param>
		public void ShowPoker (byte playerIndex, byte pokerNum = 5)
		{

				// Shows the first pokerNum cards and sets the dealt count to match; pokerNum must
				// not be larger than the seat's card count.
				sendPokerIndex = pokerNum;
				for (int i = 0; i < pokerNum; i++) {

						allPokerValue [playerIndex] [i].Visible = true;
			
				}
		}

		/// <summary>
		/// 翻玩家的牌
		/// </summary>
		/// <param name="playerIndex">Player index.</param>
		public void TurnPoker (byte playerIndex = 255)
		{
				//首先播放翻牌动画
				if (playerIndex == 255) {
						// With 255 every active player's five cards are turned face up; otherwise
						// only the given seat's cards.
						List<Player> lsPlayer = Desk.GetAllActivePlayer ();
						foreach (var item in lsPlayer) {
								print ("TurnPoker playerindex:" + item.PlayerIndex);
								for (int i = 0; i < 5; i++) {
										allPokerValue [(int)item.PlayerIndex] [i].TurnRound = false;
								}
						}
			

				}
		else {
						for (int i = 0; i < 5; i++) {
								allPokerValue [playerIndex] [i].TurnRound = false;
						}
					
				}
		}
	
		/// <summary>
		/// Opens hands in the order of GameRun.Self.lsShowPokerSort, one second apart;
		/// ShowPokerSort fills that list with the banker first.
		/// </summary>
		public IEnumerator TurnPokerOneByOne ()
		{
				for (int i = 0; i < GameRun.Self.lsShowPokerSort.Count; i++) {
						TurnPoker (GameRun.Self.lsShowPokerSort [i].playerIndex);
						yield return new WaitForSeconds(1f);		
				}
		
		}
	
		public void SetPokerPosition (byte playerIndex, byte pattern)
		{
				// Offsets are added to the current x, so the method expects ResetHandPokerPosition
				// to have run first; calling it twice shifts the cards twice.
				if (pattern > 0)//有牛无牛不需要修改位置
        {
						// Other seats keep cards 0 to 2 together and move cards 3 and 4 right by
						// 30: from -80 to 80 they end at -80, -40, 0, 70, 110.
						if (playerIndex != 0) {
								List<Pk> lsPk = allPokerValue [playerIndex];
								int p_X = 30;
								for (int i = 3; i < lsPk.Count; i++) {
										Pk poker = lsPk [i];
										Debug.Log(poker.transform.localPosition);
										poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x + p_X, 0);
										Debug.Log(poker.transform.localPosition);
								}
						}
				else {
								// Seat 0 uses tighter spacing: cards 0 and 1 move to -80 and -40,
								// card 2 stays, card 3 goes from 110 to 80 and card 4 from 220 to
								// 120, leaving a gap of 80 after the first three.
								List<Pk> lsPk = allPokerValue [playerIndex];
								for (int i = 0; i < lsPk.Count; i++) {
										Pk poker = lsPk [i];
										int p_X = -30;
										if (i < 2) {
												poker.transform.localPosition = new Vector3 (40 * (i - 2), 0);
										}
					
						else if (i == 3) {
												poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x + p_X, 0);
										}
										else if (i == 4) {
												poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x + p_X - 70, 0);
										}
					
								}
						}
				} 
		}

		/// <summary>
		/// 设置所有有牌型玩家的手牌位置
		/// </summary>
		public void SetAllPokerPosition ()
		{
				// Applies the same layout as SetPokerPosition to each active player whose shown
				// pattern index is not 0, with the same rule that offsets add to the current x.
				List<Player> lsPlayer = Desk.GetAllActivePlayer ();
				foreach (var player in lsPlayer) {
						//获取牌型
						if (spPattern [player.PlayerIndex].patternIndex != 0) {
								if (player.PlayerIndex != 0) {
										List<Pk> lsPk = allPokerValue [player.PlayerIndex];
                                        
                                        int p_X = 30;
										for (int i = 3; i < lsPk.Count; i++) {
												Pk poker = lsPk [i];
												print (poker.transform.localPosition);
												poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x +p_X, 0);
												                                            
										}
								} else {

										List<Pk> lsPk = allPokerValue [player.PlayerIndex];
										for (int i = 0; i < lsPk.Count; i++) {
												Pk poker = lsPk [i];
                                                int p_X = -30;
												if (i < 2) {
														poker.transform.localPosition = new Vector3 (40 * (i - 2),0);
												} else if (i == 3) {
														poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x + p_X, 0);
												} else if (i == 4) {
														poker.transform.localPosition = new Vector3 (poker.transform.localPosition.x + p_X - 70, 0);
												}
										}
								}

						}
				}
		}
		
		/// <summary>
		/// 显示牌型
		/// </summary>
		/// <param name="playerIndex">Player index.</param>
		public void ShowPokerPattern (byte playerIndex = 255)
		{
				// 255 shows every active player's pattern without sound; a single seat also plays
				// a voice clip named from the pattern index and the player's sex, with 2 choosing
				// the girl clip.
				if (playerIndex == 255) {
						List<Player> lsPlayer = Desk.GetAllActivePlayer ();
						foreach (var player in lsPlayer) {
								spPattern [player.PlayerIndex].gameObject.SetActive (true);
								spPattern [player.PlayerIndex].ShowPokerPattern ();
						}
			
				} else {
						spPattern [playerIndex].gameObject.SetActive (true);
						//获取牌型
						spPattern [playerIndex].ShowPokerPattern ();
						SoundHelper.Self.PlayOneShot ("niu_"+spPattern[playerIndex].patternIndex+(Desk.Players[playerIndex].Sex==2?"_girl":"_boy"),SoundType.playerSound);
			
				}

		}
	

		/// <summary>
		/// 设置牌型
		/// </summary>
		/// <param name="pattern">Pattern.</param>
		public void SetPokerPattern (byte playerIndex, byte pattern)
		{
				// Values above 100 are ignored; a stored pattern feeds GetPattern and the reveal
				// order in ShowPokerSort.
				if (pattern > 100) {
						return;
				}
				allPokerPattern [playerIndex] = pattern;

				spPattern [playerIndex].SetPokerPattern (pattern);
		}

		/// <summary>
		/// 获取当前玩家某个扑克牌
		/// </summary>
		/// <returns>The poker.</returns>
		/// <param name="playerIndex">Player index.</param>
		/// <param name="pokerIndex">Poker index.</param>
		public Pk GetPoker (byte playerIndex, byte pokerIndex)
		{
				return allPokerValue [playerIndex] [pokerIndex];
		}

		/// <summary>
		/// 获取玩家的所有牌
		/// </summary>
		/// <returns>The poker.</returns>
		/// <param name="playerIndex">Player index.</param>
		public List<Pk> GetAllPoker (byte playerIndex)
		{
				return allPokerValue [playerIndex];
		}
	
		/// <summary>
		/// 获取对应位置的玩家的牌型
		/// </summary>
		/// <returns>The pattern.</returns>
		public byte GetPattern (byte playerIndex)
		{
				return allPokerPattern [playerIndex];
		}
	
	
		/// <summary>
		/// 获取每个玩家手牌的parent，设置Depth
		/// </summary>
		/// <returns>The pokers parent.</returns>
		public Transform[] GetPokersParent ()
		{
				return tfPlayer;
		}
	
		/// <summary>
		/// 翻开玩家的所有牌
		/// </summary>
		public void ShowAllPokers (byte playerIndex)
		{
				// Stops at the first card with no value, closes the socket to force a reconnect
				// and returns; cards before it may already have started flipping.
				for (int i = 0; i < allPokerValue [playerIndex].Count; i++) {
				
		
						if (allPokerValue[playerIndex][i].RealVal <= 0) {
								Debug.LogError("牌值为:"+allPokerValue[playerIndex][i].RealVal+", 发生异常,强制重连");
								MessageLogic.CloseSocket ();
								return;
						}
				
						// Only cards still face down flip, so calling this twice does not replay
						// the animation.
						if (allPokerValue [playerIndex] [i].TurnRound) {
								allPokerValue [playerIndex] [i].fanPaiAni ();
						}
				}

		}
    
		public void AutoShowMyPokerType ()
		{
				// The hand is read from the local player's seat, while ShowPaiType below writes
				// the result to seat 0.
				byte playerIndex = Desk.GetMyIndex ();
				List<Pk> _list = allPokerValue [playerIndex];
				AutoChuPai autopai = AutoPeiPai (_list);
				if (autopai.chutype != Paitype.NONE) {
						// Only the first three entries are marked: for a split, the three cards whose sum
						// is a multiple of ten, which AutoPeiPai adds to chupailist first; for a special
						// hand, the first three in OrderSpecialType's order (three of a bomb's four).
						for (int j = 0; j < 3; j++) {
								autopai.chupailist [j].PaiCheck = PaiChecktype.TIMCHECK;
						}
				}
				//利用匹配结果修改服务器牌型和显示牌型
				ShowPaiType (autopai.chutype);
		}
		/// <summary>
		/// Plays the voice for the type, stores it as seat 0's pattern, shows the pattern and opens
		/// the commit panel.
		/// </summary>
		public void ShowPaiType (Paitype paitype)
		{
				//还有就是显示图片掉
				//播放声音	
				SoundHelper.Self.PlaySound("niu_"+(byte)paitype+(Desk.Me.Sex==2?"_girl":"_boy"),SoundType.playerSound);
				SetPokerPattern (0, (byte)paitype);
				//获取牌型
				spPattern [0].gameObject.SetActive (true);
				spPattern [0].ShowPokerPattern ();
				UICommitPoker.Self.Show ();
		}
		public AutoChuPai AutoPeiPai (List<Pk> handpai)	//吧k123匹配替换好，用来匹配
		{
				AutoChuPai autoPai = new AutoChuPai ();
				// Special hands (five small, bomb, silver and gold niu) outrank any split, as in
				// ChanceManager.getPaiType.
				Paitype _spetype = CheckSpecialType (handpai);
				if (_spetype != Paitype.NONE) {
						autoPai.chutype = _spetype;
						autoPai.chupailist = new List<Pk> (handpai);
						OrderSpecialType (autoPai.chupailist, _spetype);
						return autoPai;
				}
				// Tries all three-card combinations in order (ten for five cards) and keeps the
				// first whose SpePaival sum is 10, 20 or 30.
				int _count = handpai.Count;
				for (int i = 0; i < _count - 2; i++) {
						for (int j = i + 1; j < _count - 1; j++) {
								for (int k = j + 1; k < _count; k++) {
										int _3sum = handpai [i].SpePaival + handpai [j].SpePaival + handpai [k].SpePaival;
										List<Pk> _newlist = new List<Pk> ();
										List<Pk> _chulist = new List<Pk> ();
										foreach (Pk _p in handpai) {
												_newlist.Add (_p);
										}
										// Example: values 10, 3, 7, 5, 8 match on the first
										// triple, 10+3+7=20; the other two give 5+8=13, so 3 and
										// NIU3. A remainder of 0 gives NIUNIU.
										if (_3sum >= 10 && _3sum % 10 == 0) {
												//匹配成功				
												_newlist.Remove (handpai [i]);
												_newlist.Remove (handpai [j]);
												_newlist.Remove (handpai [k]);
												_chulist.Add (handpai [i]);
												_chulist.Add (handpai [j]);
												_chulist.Add (handpai [k]);
							
												int _othersum = 0;
												foreach (Pk _p in _newlist) {
														_othersum += _p.SpePaival;
														_chulist.Add (_p);
												}
												byte _niuval = (byte)(_othersum % 10);
												autoPai.chutype = BaseType (_niuval);
												print ("自动匹配 autoPai.chutype:"+autoPai.chutype);
												autoPai.chupailist = _chulist;
												return autoPai;
										} else {
												// With no match the type stays NONE and chupailist
												// refers to the caller's own list rather than a
												// copy.
												autoPai.chutype = Paitype.NONE;
												autoPai.chupailist = handpai;
										}
								}
						}
				}
		

				return autoPai;
		}	

		//判断是否是 意牛，金牛，五小
		private Paitype CheckSpecialType (List<Pk> tmppai)
		{
		
				// Counts cards per OutPaival and, for cards of 5 or less, how many there are and
				// their sum; values above 17 would overflow the count table.
				byte _pmaxsum = 0;
				byte _psmallnum = 0;
				byte[] _listanum = new byte[18];
				foreach (Pk _p in tmppai) {
						_listanum [_p.OutPaival]++;
						if (_p.OutPaival <= 5) {
								_psmallnum++;
								_pmaxsum += _p.OutPaival;
						}
				}
				//五六七八对象标记出来了
		
				//判断五小牛
				if (_psmallnum == 5 && _pmaxsum <= 10) {
						return Paitype.FIVENIU;
				}
		
				//判断炸弹
				for (byte i = 0; i <= 13; i++) {
						if (_listanum [i] == 4) {
								return Paitype.BOOMNIU;
						}
				}	
		
				//判断银牛和金牛
				byte _jqkcount = 0;
				// All five cards in values 10 to 13 make a special hand: any 10 gives YINNIU, as
				// in 10, 11, 12, 13, 13; with no 10, as in 11, 11, 12, 13, 13, it is JINNIU.
				for (byte i = 10; i <= 13; i++) {
						if (_listanum [i] > 0) {
								_jqkcount += _listanum [i];
						}
				}
				if (_jqkcount == 5) {
						if (_listanum [10] > 0) {
								return Paitype.YINNIU;
						} else {
								return Paitype.JINNIU;
						}
				}

				return Paitype.NONE;
		}
    
		private void OrderSpecialType (List<Pk> specpai, Paitype tmptype)
		{
				// This table has 14 slots, so OutPaival must stay within 0 to 13 here.
				byte[] _anum = new byte[14];
				foreach (Pk _p in specpai) {
						_anum [_p.OutPaival]++;
				}
				switch (tmptype) {
				case Paitype.YINNIU:
				case Paitype.JINNIU:
				case Paitype.FIVENIU:
						OrderPai (specpai);
						break;
				case Paitype.BOOMNIU:
						// For a bomb, the one card of a different value is swapped into slot 4,
						// leaving the four matching cards in slots 0 to 3.
						for (byte i = 0; i <= 13; i++) {
								if (_anum [i] == 1) {
										for (int k = 0; k < specpai.Count; k++) {
												if (specpai [k].OutPaival == i) {
														Pk _p = specpai [k];
														specpai [k] = specpai [4];
														specpai [4] = _p;
												}
										}
								}
						}
						break;
				default:
						break;
				}
		}
		/// <summary>
		/// 获取我自己的牌的值
		/// </summary>
		/// <returns>The my poker value.</returns>
		public List<int> GetMyPokerValue ()
		{
				return myPokerValue;
		}

		public List<byte> ShowPokerSort ()
		{
				// Appends every in-game player except the banker to GameRun.Self.lsShowPokerSort;
				// the list is not cleared here, so earlier entries stay. The string ss is built
				// but not used.
				string ss = string.Empty;
				List<Player> lsPlayer = Desk.GetAllInGamePlayer ();
				for (int i = 0; i < lsPlayer.Count; i++) {
						ss += "player" + lsPlayer [i].PlayerIndex + " ";
						for (int j = 0; j < 5; j++) {
								ss += allPokerValue [lsPlayer [i].PlayerIndex] [j].RealVal + " ";
						}
						ss += '\n';


						//设置亮牌的顺序
						if (lsPlayer [i].PlayerIndex == GameRun.Self.bankerIndex) {
								continue;
						
						}else{
										ShowPokerData data = new ShowPokerData ();
					
										data.pattern = allPokerPattern [lsPlayer [i].PlayerIndex];
					
										data.pk = allPokerValue [lsPlayer [i].PlayerIndex];
					
					
										data.playerIndex = lsPlayer [i].PlayerIndex;
					
										GameRun.Self.lsShowPokerSort.Add(data);
						}

				}



				// Sorts by pattern, highest first, so patterns 3, 10, 7 come out as 10, 7, 3; the
				// bytes become ints before subtracting, so the result cannot wrap.
				GameRun.Self.lsShowPokerSort.Sort ((d1, d2) => {
						return d2.pattern - d1.pattern;
				});


		
				ShowPokerData bankerData = new ShowPokerData ();

				bankerData.pattern = allPokerPattern [GameRun.Self.bankerIndex];
		
				bankerData.pk = allPokerValue [GameRun.Self.bankerIndex];
		
		
				bankerData.playerIndex = GameRun.Self.bankerIndex;

				// The banker is then placed first, ahead of all sorted players; the method returns
				// null and its result lives only in the shared list.
				GameRun.Self.lsShowPokerSort.Insert (0, bankerData);
				return null;
		}

		//整理牌的顺序（庄家的牌在开始排，按牌值大小来排，从大到小）
		private void OrderPai (List<Pk> tmppai)
		{
				// Exchange sort, highest OutPaival first and, on equal values, the higher Huase
				// first; the list is reordered in place.
				int n = tmppai.Count;
				for (int i = 0; i < n; i++) {
						for (int j = n - 1; j > i; j--) {
								if (tmppai [i].OutPaival < tmppai [j].OutPaival) {
										Pk _p = tmppai [i];
										tmppai [i] = tmppai [j];
										tmppai [j] = _p;
								} else if (tmppai [i].OutPaival == tmppai [j].OutPaival && tmppai [i].Huase < tmppai [j].Huase) {
										Pk _p = tmppai [i];
										tmppai [i] = tmppai [j];
										tmppai [j] = _p;
								}
						}
				}
		}
		 
		/// <summary>
		/// 比较相同牌型怎么排序（从大到小）
		/// </summary>
		public List<ShowPokerData> SortSamePatternPokers (List<ShowPokerData> datas)
		{
				// Orders highest weight first, where each weight comes from GetBiggestPoker at
				// every comparison; the list passed in is sorted in place and also returned.
				datas.Sort (delegate (ShowPokerData d1, ShowPokerData d2) {
						return d2.weight - d1.weight;
				}); 
				return datas;
		}
	
		/// <summary>
		/// 拿到某个玩家最大的牌
		/// </summary>
		/// <returns>The ereery bigest PO.</returns>
		public Pk GetBiggestPoker (byte playerIndex)
		{
		
				// Starts from a new Pk as the baseline and keeps the card with the highest Paival,
				// breaking ties by the higher Huase.
				Pk pkBiggest = new Pk ();
				List<Pk> lsPoker = GetAllPoker (playerIndex);
				for (int i = 0; i < lsPoker.Count; i++) {
						if (lsPoker [i].Paival > pkBiggest.Paival) {
								pkBiggest = lsPoker [i];
						
						} else if (lsPoker [i].Paival == pkBiggest.Paival && lsPoker [i].Huase > pkBiggest.Huase) {
				
								pkBiggest = lsPoker [i];
						}
		
				}
		
		
				// A RealVal of 0 means no card beat the baseline; it is only logged, and the
				// baseline is still returned.
				if (pkBiggest.RealVal == 0) {
						Debug.LogError ("GetBiggestPoker 没有找到最大牌");
				}
		
				return pkBiggest;
		}
		/// <summary>
		/// 回放中显示手牌和牌型
		/// </summary>
		public void PlaybackShowPokerAndPattern (List<PlaybackPokerInfo> lsInfo)
		{
			print("回放用显示手牌和牌型");
			// Each entry must carry five values; its cards are set face up and visible, and then
			// its pattern is shown with the voice clip.
			for (int i = 0; i < lsInfo.Count; i++) {
				for (int j = 0; j < 5; j++) {
					allPokerValue [lsInfo [i].playerIndex] [j].RealVal = lsInfo [i].pokerValues [j];
					allPokerValue [lsInfo [i].playerIndex] [j].TurnRound = false;
					allPokerValue [lsInfo [i].playerIndex] [j].Visible = true;
				}
				SetPokerPattern (lsInfo [i].playerIndex, lsInfo [i].patternType);
				ShowPokerPattern (lsInfo [i].playerIndex);
			}
		}
		private Paitype BaseType (byte val)
		{
				Paitype type = Paitype.NONE;
				// Maps a remainder of 0 to 9 to its type, with 0 meaning NIUNIU; any other value
				// gives NONE.
				switch (val) {
				case 1:
						type = Paitype.NIU1;
						break;
				case 2:
						type = Paitype.NIU2;
						break;
				case 3:
						type = Paitype.NIU3;
						break;
				case 4:
						type = Paitype.NIU4;
						break;
				case 5:
						type = Paitype.NIU5;
						break;
				case 6:
						type = Paitype.NIU6;
						break;
				case 7:
						type = Paitype.NIU7;
						break;
				case 8:
						type = Paitype.NIU8;
						break;
				case 9:
						type = Paitype.NIU9;
						break;
				case 0:
						type = Paitype.NIUNIU;
						break;
				default:
						break;
				}
				return type;
		}
    
		/// <summary>
		/// 添加搓牌动画
		/// </summary>
		/// <param name="isRub">Is rub.</param>
		/// <param name="isCancel">Is cancel.</param>
        public void RubPokerAnimation (bool isRub, bool isCancel)
        {
                // Runs as a coroutine, so the call returns before the animation finishes.
                StartCoroutine(IeRubPokerAnimation(isRub, isCancel));
        }
        //手牌聚拢，切
        private IEnumerator IeRubPokerAnimation(bool isRub, bool isCancel)
        {
			List<Pk> pkList = allPokerValue[0];
			float moveCenterTime = 0.5f;
			float moveBottomTime = 0.5f;

			if (isRub) {
				for (int i = 0; i < pkList.Count; i++) {
					Debug.Log(i+" "+pkList[i].RealVal);
					// One card without a value stops the animation and forces a reconnect, before
					// any card has moved.
					if (pkList[i].RealVal <= 0) {
						Debug.Log("牌值为:"+pkList[i].RealVal+", 发生异常,强制重连");
						MessageLogic.CloseSocket();
						yield break;
					}
					// All seat-0 cards gather at card 2's position, then after half a second drop
					// 300 units below it together.
					iTween.moveTo(pkList[i].gameObject, moveCenterTime, 0,
					              pkList[2].transform.localPosition);
				}
				yield return new WaitForSeconds(moveCenterTime);
				for (int i = 0; i < pkList.Count; i++) {
					iTween.moveTo(pkList[i].gameObject, moveBottomTime, 0,
					              pkList[2].transform.localPosition - new Vector3(0, 300, 0));
				}
				// The rub panel opens 0.1 seconds before the drop ends.
				yield return new WaitForSeconds(moveBottomTime-0.1f);
				UIRubPoker2.Self.Show();
			}
            else
			{
				for (int i = 0; i < pkList.Count; i++)
				{
					print(allPokerPos[0][2]);
					// The reverse path gathers the cards at the origin, then spreads them back to
					// the x positions recorded in Start.
					iTween.moveTo(pkList[i].gameObject, moveBottomTime, 0,
								  Vector3.zero);
				}
				yield return new WaitForSeconds(moveBottomTime);
				for (int i = 0; i < pkList.Count; i++)
				{
					iTween.moveTo(pkList[i].gameObject, moveCenterTime, 0,
								  new Vector3(allPokerPos[0][i].x, 0));
				}
				yield return new WaitForSeconds(moveCenterTime);
				// Finishing the rub opens the commit panel, while cancelling brings back the rub
				// button.
				if (!isCancel) UICommitPoker.Self.Show();
                else BtnRubPoker.Self.Show();
			}
        }

       
	
	
    void OnGUI()
    {
	}
		
}


/// <summary>
/// Ranking entry built by ShowPokerSort for one seat: its pattern, its card list and its seat
/// index.
/// </summary>
public class ShowPokerData
{
	public byte playerIndex = 0;
	public byte pattern = 0;
	public List<Pk> pk = new List<Pk>();
	
	/// <summary>
	/// Computed on every read from the seat's biggest card through UIPoker.Self, so Self must be
	/// set and the seat's cards must hold values.
	/// </summary>
	public int weight
	{
		get
		{
			return UIPoker.Self.GetBiggestPoker(playerIndex).weight;
		}
	}
}
