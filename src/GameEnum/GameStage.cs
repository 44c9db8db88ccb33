/*
 * Game stages numbered one to five, with None as the zero default.
 */
using GameEnum;
using UnityEngine;
using UnityEngine.UI;

namespace GameEnum
{
    public enum GameStage
    {
        None = 0,
        Stage_one = 1,
        Stage_two,
        Stage_three,
        Stage_four,
        Stage_five
    }
}
