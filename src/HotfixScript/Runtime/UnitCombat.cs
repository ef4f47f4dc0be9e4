/*
 * Base for battle units standing on formation slots. It holds the slot id and the world position
 * taken from that slot's configured coordinates, and SetFormationId keeps the two in step and
 * tells the view when a unit moves between slots.
 */
using System.Globalization;
using DataConfig;
using UnityEngine;

namespace HotfixScript.Runtime
{
    /// <summary>
    /// 战斗单位基类：位置与所在阵位
    /// </summary>
    internal class UnitCombat : EntityObject
    {
        public Vector2 position { get; set; }

        /// <summary>
        /// 当前阵位(FormatConfig id)，0为未上阵
        /// </summary>
        public int currFormationId;

        protected override void OnInit()
        {
        }

        protected override void OnUpdate(int milliDeltaTime, float deltaTime)
        {
        }

        protected override void OnDestroy()
        {
        }

        /// <summary>
        /// 设置阵位；换位时通知显示层
        /// </summary>
        public void SetFormationId(int formationId)
        {
            // Only a change from one slot to another counts as a move; a first placement from 0
            // raises no event.
            bool isMove = currFormationId != 0 && currFormationId != formationId;
            currFormationId = formationId;
            // An id missing from FormatConfig is still stored, but position keeps its old value.
            if (!FormatConfigCategory.Instance.Contain(formationId))
            {
                return;
            }
            position = GetFormationPos(formationId);
            if (isMove)
            {
                EventSystem.Instance.CallEvent<uint, Vector2>(EventIdDefine.UnitChangeFormation, objectId, position);
            }
        }

        /// <summary>
        /// 阵位坐标：FormatConfig.position("x,y")按界面锚点偏移
        /// </summary>
        public static Vector2 GetFormationPos(int formationId)
        {
            string[] strs = FormatConfigCategory.Instance.Get(formationId).position.Split(',');
            // Parsed with InvariantCulture, so "1.5,2" reads the same under any locale. The string
            // needs at least two comma-separated fields.
            return ExCommonStatic.GetFormationAdaptaPos(new Vector2(float.Parse(strs[0], CultureInfo.InvariantCulture), float.Parse(strs[1], CultureInfo.InvariantCulture)));
        }
    }
}
