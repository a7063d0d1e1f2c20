/*
 * Keeps named SshHelper instances in one dictionary, each with its own host, credentials and
 * transfer limit. Every read and change goes through a single lock, so several threads can add,
 * look up and remove entries. Removing an entry, clearing the manager or disposing it disposes the
 * affected helpers, which closes their semaphores even if callers still hold references from
 * GetConnection.
 */
using System;
using System.Collections.Generic;

namespace JALRENOR.Protocol
{
    /// <summary>
    /// SSH助手管理器，支持多个连接
    /// </summary>
    public class SshHelperManager : IDisposable
    {
        // 存储多个SSH连接
        private readonly Dictionary<string, SshHelper> mConnections;
        /// <summary>
        /// Set after the first Dispose so that later calls do nothing.
        /// </summary>
        private bool _disposed = false;
        
        // 线程安全的锁
        private readonly object _lockObj = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public SshHelperManager()
        {
            mConnections = new Dictionary<string, SshHelper>();
        }

        /// <summary>
        /// 添加SSH连接
        /// </summary>
        /// <param name="connectionName">连接名称（唯一标识）</param>
        /// <param name="host">主机地址</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="port">端口号</param>
        /// <param name="maxConcurrency">最大并发数</param>
        public void AddConnection(string connectionName, string host, string username, string password, int port = 22, int maxConcurrency = 5)
        {
            // The duplicate check and the add run under one lock, so two threads cannot both add
            // the same name.
            lock (_lockObj)
            {
                if (mConnections.ContainsKey(connectionName))
                    throw new InvalidOperationException($"连接名称已存在: {connectionName}");

                // The SshHelper constructor's argument checks apply, so an empty host, username or
                // password throws before anything is stored.
                SshHelper connection = new SshHelper(host, username, password, port, maxConcurrency);
                mConnections.Add(connectionName, connection);
            }
        }

        /// <summary>
        /// 移除SSH连接
        /// </summary>
        /// <param name="connectionName">连接名称</param>
        public void RemoveConnection(string connectionName)
        {
            lock (_lockObj)
            {
                if (mConnections.ContainsKey(connectionName))
                {
                    // The helper is disposed before it leaves the dictionary; a name that is not
                    // present is ignored.
                    mConnections[connectionName].Dispose();
                    mConnections.Remove(connectionName);
                }
            }
        }

        /// <summary>
        /// 获取SSH连接
        /// </summary>
        /// <param name="connectionName">连接名称</param>
        public SshHelper GetConnection(string connectionName)
        {
            lock (_lockObj)
            {
                if (!mConnections.ContainsKey(connectionName))
                    throw new KeyNotFoundException($"连接不存在: {connectionName}");

                return mConnections[connectionName];
            }
        }

        /// <summary>
        /// 检查连接是否存在
        /// </summary>
        /// <param name="connectionName">连接名称</param>
        public bool HasConnection(string connectionName)
        {
            lock (_lockObj)
            {
                return mConnections.ContainsKey(connectionName);
            }
        }

        /// <summary>
        /// 获取所有连接名称
        /// </summary>
        public List<string> GetAllConnectionNames()
        {
            lock (_lockObj)
            {
                // Returns a copy, so callers can enumerate it while other threads change the
                // connections.
                return new List<string>(mConnections.Keys);
            }
        }

        /// <summary>
        /// 连接数量
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                lock (_lockObj)
                {
                    return mConnections.Count;
                }
            }
        }

        /// <summary>
        /// 清空所有连接
        /// </summary>
        public void ClearAll()
        {
            lock (_lockObj)
            {
                // Every helper is disposed before the dictionary is emptied.
                foreach (SshHelper connection in mConnections.Values)
                {
                    connection.Dispose();
                }
                mConnections.Clear();
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;

            ClearAll();
            _disposed = true;
        }
    }
}
