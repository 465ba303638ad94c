/*
 * Per-seat records for a replay: display data, chip results and cards. GameRecordDetail builds one
 * of each per seat and rewrites playerIndex in place when it rotates the seats.
 */
using System;
using UnityEngine;

public class PlaybackPlayerInfo
{
    public byte playerIndex;
    public string nick;
    public long curCoin;
    public byte headId;

    public PlaybackPlayerInfo(byte _playerIndex, string _nick, byte _headId, long _curCoin)
    {
        playerIndex = _playerIndex;
        nick = _nick;
        curCoin = _curCoin;
        headId = _headId;
    }
}
public class PlaybackChipInfo
{
    public byte playerIndex;
    public long winlose;
    public long bet;

    public PlaybackChipInfo(byte _playerIndex, long _winlose, long _bet)
    {
        playerIndex = _playerIndex;
        winlose = _winlose;
        bet = _bet;
    }
}

public class PlaybackPokerInfo
{
    public byte playerIndex;
    public byte patternType;
    /// <summary>
    /// The five slots stay 0 where no card is given: "3|14|25" fills [3,14,25,0,0].
    /// </summary>
    public int[] pokerValues = new int[5];

    public PlaybackPokerInfo(byte _playerIndex, string _pokerValues, byte _patternType)
    {
        playerIndex = _playerIndex;

        // More than five parts throws IndexOutOfRangeException, and a part that is not a number
        // throws FormatException.
        string[] arrPokerValue = _pokerValues.Split('|');
        for (int index = 0; index < arrPokerValue.Length; ++index)
        {
            pokerValues[index] = int.Parse(arrPokerValue[index]);
        }

        patternType = _patternType;
    }
}
