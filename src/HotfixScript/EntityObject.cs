/*
 * Builds a tree of entities in which each node owns a list of children. Update runs a node's own
 * OnUpdate and then walks a snapshot of its children. Destroy tears down children first, then the
 * node, then unlinks it from its parent. AddEntityObject attaches a new or reused node, moving it
 * away from any previous parent, and calls OnInit only after the parent link is set. Nodes can
 * also register named callbacks that another node fires with SendMessageEvent.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace HotfixScript
{
    /// <summary>
    /// 实体基类：组件树的节点。父节点更新时带动子节点，销毁时先销毁子节点。
    /// </summary>
    public abstract class EntityObject
    {
        /// <summary>
        /// Shared by all entities; Interlocked.Increment keeps ids distinct even when entities are
        /// built on several threads, and the first id handed out is 1.
        /// </summary>
        private static uint objectIdSeed;

        /// <summary>
        /// 唯一Id
        /// </summary>
        public uint objectId { get; private set; }

        /// <summary>
        /// 父节点，OnInit 之前已设置
        /// </summary>
        public EntityObject Entity { get; private set; }

        /// <summary>
        /// 为 false 时只跳过自身的 OnUpdate，子节点照常更新
        /// </summary>
        public bool enabled { get; set; }

        /// <summary>
        /// Set by Destroy and cleared when the node is initialized or attached again, so a
        /// destroyed node can be reused.
        /// </summary>
        private bool isDestroyed;
        private readonly List<EntityObject> childList = new List<EntityObject>();
        private Dictionary<string, Action> messageDic;

        public EntityObject()
        {
            objectId = Interlocked.Increment(ref objectIdSeed);
        }

        /// <summary>
        /// 根节点初始化
        /// </summary>
        public void InitBase()
        {
            isDestroyed = false;
            OnInit();
        }

        /// <summary>
        /// The node's own OnUpdate runs before its children's, so within one frame a parent's
        /// changes are visible to its children.
        /// </summary>
        public void Update(int millisecond, float deltaTime)
        {
            if (isDestroyed)
                return;
            if (enabled)
            {
                OnUpdate(millisecond, deltaTime);
            }
            if (childList.Count == 0)
                return;
            // 快照：更新中增删子节点不影响本次遍历
            var children = childList.ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                // Skips a child that was destroyed or moved to another parent earlier in this same
                // pass.
                if (!children[i].isDestroyed && children[i].Entity == this)
                {
                    children[i].Update(millisecond, deltaTime);
                }
            }
        }

        public T AddEntityObject<T>() where T : EntityObject, new()
        {
            T entity = new T();
            AddEntityObject(entity);
            return entity;
        }

        /// <summary>
        /// 挂上一个已有的实体（如对象池取回的已销毁实体），重新初始化
        /// </summary>
        public EntityObject AddEntityObject(EntityObject entity)
        {
            // Reparenting: the entity leaves its old parent's list so it is never updated twice in
            // one frame.
            if (entity.Entity != null)
            {
                entity.Entity.childList.Remove(entity);
            }
            entity.isDestroyed = false;
            entity.Entity = this;
            childList.Add(entity);
            // OnInit runs after Entity is set and the node is in childList, so OnInit may read its
            // parent or add children.
            entity.OnInit();
            return entity;
        }

        /// <summary>
        /// 获取存活的直接子节点
        /// </summary>
        public List<T> GetEntityObjectList<T>() where T : EntityObject
        {
            List<T> list = new List<T>();
            for (int i = 0; i < childList.Count; i++)
            {
                if (childList[i] is T t && !t.isDestroyed)
                {
                    list.Add(t);
                }
            }
            return list;
        }

        /// <summary>
        /// 先销毁子节点，再 OnDestroy，最后从父节点移除；重复调用无效
        /// </summary>
        public void Destroy()
        {
            if (isDestroyed)
                return;
            isDestroyed = true;
            // A snapshot is needed because each child's Destroy removes that child from this
            // childList.
            var children = childList.ToArray();
            for (int i = 0; i < children.Length; i++)
            {
                children[i].Destroy();
            }
            childList.Clear();
            // Runs after every child is gone but while Entity is still set, so OnDestroy can still
            // reach the parent.
            OnDestroy();
            if (Entity != null)
            {
                Entity.childList.Remove(this);
                Entity = null;
            }
        }

        protected virtual void OnInit()
        {
        }

        protected virtual void OnUpdate(int millisecond, float deltaTime)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        /// <summary>
        /// 注册消息
        /// </summary>
        public void AddMessageEvent(string msg, Action action)
        {
            if (messageDic == null)
            {
                messageDic = new Dictionary<string, Action>();
            }
            Action old;
            messageDic.TryGetValue(msg, out old);
            // Combines delegates: the first registration of a message is stored as it is, and
            // registering the same action twice makes it run twice.
            messageDic[msg] = old + action;
        }

        /// <summary>
        /// 向接收者发送消息
        /// </summary>
        public void SendMessageEvent(string msg, EntityObject receiver)
        {
            Action action;
            // A receiver with no registrations, or without this message, is silently ignored.
            if (receiver != null && receiver.messageDic != null && receiver.messageDic.TryGetValue(msg, out action))
            {
                action?.Invoke();
            }
        }
    }
}
