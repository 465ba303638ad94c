// Stand-in for the game backend's card rules (none can be had here): deck, shuffle, niuniu patterns, multiples,
// banker against player. Cards use the client's encoding (Pk.cs): (suit << 5) | face, face 3..13, 14 = A, 15 = 2.
using System;
using System.Collections.Generic;

public static class Niuniu
{
    // Pattern bytes as the client numbers Paitype: 0 no niu, 1..9 niu n, 10 niuniu, then the special hands.
    public const int NiuNiu = 10;
    public const int YinNiu = 11;
    public const int JinNiu = 12;
    public const int BoomNiu = 13;
    public const int FiveNiu = 14;

    static readonly Random rnd = new Random();

    public static int Next(int n)
    {
        return rnd.Next(n);
    }

    public static List<int> NewDeck()
    {
        List<int> deck = new List<int>();
        foreach (int suit in new[] { 1, 2, 4, 8 })
        {
            for (int face = 3; face <= 15; face++)
            {
                deck.Add((suit << 5) | face);
            }
        }
        for (int i = deck.Count - 1; i > 0; i--)
        {
            int j = rnd.Next(i + 1);
            int t = deck[i];
            deck[i] = deck[j];
            deck[j] = t;
        }
        return deck;
    }

    // Rank as Pk.OutPaival: A = 1, 2 = 2, ..., K = 13.
    public static int Rank(int card)
    {
        int face = card & 0x1F;
        return face == 14 ? 1 : face == 15 ? 2 : face;
    }

    // Niu value as Pk.SpePaival: J, Q, K count 10.
    public static int Point(int card)
    {
        int r = Rank(card);
        return r > 10 ? 10 : r;
    }

    // The client's rule (ChanceManager.getPaiType / UIPoker.CheckSpecialType, then AutoPeiPai): special hands first,
    // then three cards summing to a multiple of 10 and the other two modulo 10 (0 = niuniu).
    public static int Pattern(int[] cards)
    {
        int[] count = new int[18];
        int small = 0, smallSum = 0, faces = 0;
        foreach (int c in cards)
        {
            int r = Rank(c);
            count[r]++;
            if (r <= 5)
            {
                small++;
                smallSum += r;
            }
            if (r >= 10 && r <= 13)
            {
                faces++;
            }
        }
        if (small == 5 && smallSum <= 10)
        {
            return FiveNiu;
        }
        for (int r = 0; r <= 13; r++)
        {
            if (count[r] == 4)
            {
                return BoomNiu;
            }
        }
        if (faces == 5)
        {
            return count[10] > 0 ? YinNiu : JinNiu;
        }
        int total = 0;
        foreach (int c in cards)
        {
            total += Point(c);
        }
        for (int i = 0; i < 3; i++)
        {
            for (int j = i + 1; j < 4; j++)
            {
                for (int k = j + 1; k < 5; k++)
                {
                    int three = Point(cards[i]) + Point(cards[j]) + Point(cards[k]);
                    if (three >= 10 && three % 10 == 0)
                    {
                        int rest = (total - three) % 10;
                        return rest == 0 ? NiuNiu : rest;
                    }
                }
            }
        }
        return 0;
    }

    // rate 0 = "牛牛4倍": niu7/8 x2, niu9 x3, niuniu x4; otherwise "牛牛3倍": niu8/9 x2, niuniu x3. Special hands x5.
    public static int Multiple(int pattern, int rate)
    {
        if (pattern > NiuNiu)
        {
            return 5;
        }
        if (rate == 0)
        {
            return pattern == NiuNiu ? 4 : pattern == 9 ? 3 : pattern >= 7 ? 2 : 1;
        }
        return pattern == NiuNiu ? 3 : pattern >= 8 ? 2 : 1;
    }

    // Strength for comparing: pattern first (special hands in the order yin < jin < boom < five small), then the
    // highest card by rank and suit (spades 8 > hearts 4 > clubs 2 > diamonds 1).
    public static int Strength(int[] cards)
    {
        int best = 0;
        foreach (int c in cards)
        {
            best = Math.Max(best, Rank(c) * 16 + ((c >> 5) & 0x0F));
        }
        return Pattern(cards) * 1000 + best;
    }

    public static bool BankerWins(int[] banker, int[] player)
    {
        return Strength(banker) >= Strength(player);
    }
}
