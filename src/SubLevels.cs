/*
 * Singleton exposing a public list of SubRoomChain entries and a setChains method with an empty
 * body.
 */
using System.Collections.Generic;
using LdtkMap;
using UnityEngine;
public class SubLevels : Singleton<SubLevels>
{
    public void setChains(int[] ids)
    {

    }
    public List<SubRoomChain> chains = new List<SubRoomChain>();

}
