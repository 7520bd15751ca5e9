/*
 * Keeps a ranked array of every PlayerEntities under the spawner's pool group and exposes the
 * local player's energy and final stats. The array is rebuilt and sorted with MISC.HeapSort every
 * 30 frames. GetTop5 reads the first five live entries of that sorted array.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Static, and read on enable by both joystick classes and by the static getters below.
    /// </summary>
    public static PlayerEntities player;
    public PlayerEntities[] playerGroup;

    private Transform group;

    public struct Result
    {
        public int kills;
        public int score;
        public int aliveTime;
        public Color playerColor;

        public Result(int _kills, int _score, float _aliveTime, Color _color)
        {
            kills = _kills;
            score = _score;
            // The float time is truncated, so 12.9 becomes 12.
            aliveTime = (int)_aliveTime;
            playerColor = _color;
        }
    }

    public struct NameAndScore
    {
        public string name;
        public int score;
        public Color color;

        public NameAndScore(string _name, int _score, Color _color)
        {
            name = _name;
            score = _score;
            color = _color;
        }
    }

    public void Awake()
    {
        group = Spawner.GetPoolGroup();
    }

    public void Update()
    {

        // Between refreshes, the array can hold players destroyed since the last pass; these
        // compare equal to null under Unity's overloaded operator.
        if (Time.frameCount % 30 == 0)
        {
            playerGroup = PlayerList();
            MISC.HeapSort(playerGroup);
        }
            
    }

    /// <summary>
    /// Searches children at any depth; this overload leaves out inactive ones.
    /// </summary>
    public PlayerEntities[] PlayerList() { return group.GetComponentsInChildren<PlayerEntities>(); }

    public List<NameAndScore> GetTop5()
    {
        List<GameControl.NameAndScore> list = new List<NameAndScore>();

        for (int i = 0; i < playerGroup.Length && list.Count < 5; i++)
        {
            // A null slot is filled from the next live entry after it, and the list goes on after
            // that entry, so no player is listed twice. Fewer live players give a shorter list.
            if (playerGroup[i] != null)
            {
                list.Add(new NameAndScore(playerGroup[i].name, playerGroup[i].score, playerGroup[i].GetPikeColor()));
            }
            else
            {
                int current = i + 1;
                while (current < playerGroup.Length && playerGroup[current] == null) current++;
                if (current == playerGroup.Length) break;

                list.Add(new NameAndScore(playerGroup[current].name, playerGroup[current].score, playerGroup[current].GetPikeColor()));
                i = current;
            }
        }

        return list;
    }

    public static float GetPlayerEnergy()
    {
        // Returns 0 when no player is set.
        if(player != null)
        {
            return player.GetCurrentEnergy();
        }

        return 0;
    }

    public static Result GetPlayerResult()
    {
        // Unlike GetPlayerEnergy, there is no null check here, so player must be set.
        return new Result(player.kills, player.score, player.aliveTime, player.GetPikeColor());
    }

}
