/*
 * A plain record of one drummer: ID, name, score counters, level, order and a state (1 ready, 2
 * waiting, 3 paused). _reset zeroes score, miss, perfect, combo, max combo and level in one
 * chained assignment. It leaves ID, name, order and state unchanged.
 */
using UnityEngine;
using System;

public class _connectDurm: MonoBehaviour
{
    public System.String durmID
    {
        get;
        set;
    }

    public System.String durmName
    {
        get;
        set;
    }

    public int durmScore
    {
        get;
        set;
    }

    public int durmMiss
    {
        get;
        set;
    }

    public int durmPerfect
    {
        get;
        set;
    }

    public int durmLianji
    {
        get;
        set;
    }

    public int durmMaxLianji
    {
        get;
        set;
    }

    public int durmLev
    {
        get;
        set;
    }

    public int durmOrder
    {
        get;
        set;
    }

    //鼓手状态 1 就绪 2 等待 3 暂停
    public int durmState
    {
        get;
        set;
    }

    public void _reset()
    {
        this.durmLev = this.durmMaxLianji = this.durmLianji = this.durmPerfect = this.durmMiss = this.durmScore = 0;
    }
}
