/*
 * Uploads local files to one remote host over SSH: each upload runs old-version cleanup, a
 * free-space check and deletion of the existing target before an SCP transfer, then a remote sync
 * and existence check. Every remote step opens its own short-lived SSH session with the stored
 * password credentials, and no connection is kept between calls. A shared semaphore caps how many
 * SCP transfers run at once, across single, asynchronous and batch uploads. BeginUploadFile,
 * UploadFiles and UploadDirectory all queue the full synchronous upload on thread-pool threads.
 * Progress and completion are reported through events, and the other remote helpers only log their
 * failures to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Renci.SshNet;

namespace JALRENOR.Protocol
{
    /// <summary>
    /// SSH助手类，提供文件上传功能，支持多线程并发
    /// </summary>
    public class SshHelper : IDisposable
    {
        /// <summary>
        /// Connection details are kept rather than a client, because each operation below builds a
        /// new ScpClient or SshClient from them.
        /// </summary>
        private readonly string _host;
        private readonly int _port;
        private readonly string _username;
        private readonly string _password;
        /// <summary>
        /// Only the SCP transfer itself waits on this; the cleanup, space check and delete sessions
        /// that run before it are not limited by it.
        /// </summary>
        private readonly Semaphore _semaphore;  // 信号量控制并发数
        private readonly int _maxConcurrency;
        /// <summary>
        /// Set once by Dispose so that a second call does nothing.
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// 上传进度事件
        /// </summary>
        public event EventHandler<UploadProgressEventArgs> UploadProgress;

        /// <summary>
        /// 上传完成事件
        /// </summary>
        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host">主机地址</param>
        /// <param name="username">用户名</param>
        /// <param name="password">密码</param>
        /// <param name="port">端口号，默认22</param>
        /// <param name="maxConcurrency">最大并发数，默认5</param>
        public SshHelper(string host, string username, string password, int port = 22, int maxConcurrency = 5)
        {
            // Empty strings are rejected the same way as null, so a blank password is not allowed;
            // port and maxConcurrency are not checked here.
            if (string.IsNullOrEmpty(host))
                throw new ArgumentNullException(nameof(host));
            if (string.IsNullOrEmpty(username))
                throw new ArgumentNullException(nameof(username));
            if (string.IsNullOrEmpty(password))
                throw new ArgumentNullException(nameof(password));

            _host = host;
            _username = username;
            _password = password;
            _port = port;
            _maxConcurrency = maxConcurrency;
            // Starts with every slot free; a maxConcurrency below 1 makes the Semaphore
            // constructor throw.
            _semaphore = new Semaphore(maxConcurrency, maxConcurrency);
        }

        /// <summary>
        /// 异步上传单个文件
        /// </summary>
        /// <param name="localPath">本地文件路径</param>
        /// <param name="remotePath">远程文件路径</param>
        /// <param name="callback">异步完成回调</param>
        /// <param name="state">异步状态对象</param>
        /// <returns>异步操作结果</returns>
        public IAsyncResult BeginUploadFile(string localPath, string remotePath, AsyncCallback callback, object state)
        {
            // Carries the caller's state and paths; the worker fills in Success or Exception
            // before signalling it.
            UploadAsyncResult asyncResult = new UploadAsyncResult
            {
                AsyncState = state,
                LocalPath = localPath,
                RemotePath = remotePath
            };

            // 在线程池中执行上传
            ThreadPool.QueueUserWorkItem(delegate(object s)
            {
                try
                {
                    // The two-argument overload turns on disk-space checking, same-name deletion
                    // and old-version cleanup.
                    bool success = UploadFileSync(localPath, remotePath);
                    asyncResult.IsCompleted = true;
                    asyncResult.Success = success;
                }
                catch (Exception ex)
                {
                    asyncResult.IsCompleted = true;
                    asyncResult.Success = false;
                    asyncResult.Exception = ex;
                }
                finally
                {
                    // The wait handle is set before the callback runs, so a callback that calls
                    // EndUploadFile returns at once instead of blocking.
                    asyncResult.SetCompleted();
                    if (callback != null)
                        callback(asyncResult);
                }
            });

            return asyncResult;
        }

        /// <summary>
        /// 结束异步上传
        /// </summary>
        /// <param name="asyncResult">异步操作结果</param>
        /// <returns>上传是否成功</returns>
        public bool EndUploadFile(IAsyncResult asyncResult)
        {
            // Only results produced by BeginUploadFile are accepted; any other IAsyncResult is an
            // ArgumentException.
            UploadAsyncResult result = asyncResult as UploadAsyncResult;
            if (result == null)
                throw new ArgumentException("Invalid IAsyncResult", "asyncResult");

            // Blocks until the worker reaches its finally block; the handle stays set, so calling
            // this again returns immediately.
            result.AsyncWaitHandle.WaitOne();

            // An exception caught on the worker thread is rethrown on the caller's thread.
            if (result.Exception != null)
                throw result.Exception;

            return result.Success;
        }

        /// <summary>
        /// 同步上传单个文件（检查磁盘空间、删除同名文件并清理旧版本）
        /// </summary>
        /// <param name="localPath">本地文件路径</param>
        /// <param name="remotePath">远程文件路径</param>
        /// <returns>上传是否成功</returns>
        public bool UploadFileSync(string localPath, string remotePath)
        {
            // Same as passing true for all three options.
            return UploadFileSync(localPath, remotePath, true);
        }

        /// <summary>
        /// 同步上传单个文件（删除同名文件并清理旧版本）
        /// </summary>
        /// <param name="localPath">本地文件路径</param>
        /// <param name="remotePath">远程文件路径</param>
        /// <param name="checkDiskSpace">是否检查远程磁盘空间</param>
        /// <returns>上传是否成功</returns>
        public bool UploadFileSync(string localPath, string remotePath, bool checkDiskSpace)
        {
            // Cleanup of old versions and deletion of the same name stay on; only the space check
            // is optional here.
            return UploadFileSync(localPath, remotePath, checkDiskSpace, true, true);
        }

        /// <summary>
        /// 同步上传单个文件（支持磁盘空间检查、旧文件清理和版本化清理）
        /// </summary>
        /// <param name="localPath">本地文件路径</param>
        /// <param name="remotePath">远程文件路径</param>
        /// <param name="checkDiskSpace">是否检查远程磁盘空间</param>
        /// <param name="deleteIfExists">是否自动删除同名文件</param>
        /// <param name="cleanupOldVersions">是否清理同名但不同版本的旧文件</param>
        /// <returns>上传是否成功</returns>
        public bool UploadFileSync(string localPath, string remotePath, 
            bool checkDiskSpace, bool deleteIfExists, bool cleanupOldVersions)
        {
            // Checked before any remote work, so a missing local file never touches the server.
            if (!File.Exists(localPath))
                throw new FileNotFoundException($"本地文件不存在: {localPath}");

            // Both values come from the remote path alone; for "/opt/up/app_1.2.tgz" they are
            // "/opt/up" and "app_1.2.tgz".
            string remoteDirectory = GetRemoteDirectory(remotePath);
            string fileName = Path.GetFileName(remotePath);
            
            // 0. 清理同名但不同版本的旧文件
            if (cleanupOldVersions)
            {
                try
                {
                    // The cleanup glob also matches the target's own name, so an existing copy of
                    // the same file is removed here, before the deleteIfExists step.
                    CleanupOldVersionFiles(remoteDirectory, fileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"警告: 清理旧版本文件失败 - {ex.Message}");
                    // 继续上传，不中断流程
                }
            }
            
            // 1. 检查远程磁盘空间
            if (checkDiskSpace)
            {
                var fileInfo = new FileInfo(localPath);
                try
                {
                    // GetRemoteDiskSpace returns -1 when it cannot read a value, and 0 is treated
                    // the same, so only a positive reading can stop the upload.
                    long availableSpace = GetRemoteDiskSpace(remoteDirectory);
                    if (availableSpace > 0 && availableSpace < fileInfo.Length)
                    {
                        throw new IOException($"远程磁盘空间不足。需要: {fileInfo.Length / 1024 / 1024} MB, 可用: {availableSpace / 1024 / 1024} MB");
                    }
                }
                catch (IOException)
                {
                    // Lets the shortage IOException from the line above escape; the general catch
                    // below would otherwise swallow it as a warning.
                    throw;
                }
                catch (Exception ex)
                {
                    // 如果无法检查空间，警告但继续上传
                    Console.WriteLine($"警告: 无法检查远程磁盘空间 - {ex.Message}");
                }
            }

            // 2. 删除同名旧文件
            if (deleteIfExists)
            {
                try
                {
                    // Failures are only logged, so a file that could not be removed is left for
                    // the SCP upload to overwrite.
                    DeleteRemoteFileIfExists(remotePath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"警告: 删除旧文件失败 - {ex.Message}");
                    // 继续上传，不中断流程
                }
            }

            // 3. 使用信号量控制并发
            _semaphore.WaitOne();

            // The semaphore slot was taken just above; the finally block below gives it back on
            // every path, including exceptions thrown while connecting.
            ScpClient scpClient = null;
            try
            {
                // 创建SCP客户端
                scpClient = new ScpClient(_host, _port, _username, _password);
                // Both the connect timeout and the per-operation timeout are 30 seconds.
                scpClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(30);
                scpClient.OperationTimeout = TimeSpan.FromSeconds(30);

                // 连接
                scpClient.Connect();

                // Connect normally throws on failure; this guards the case where it returns
                // without a live connection.
                if (!scpClient.IsConnected)
                    throw new Exception("SSH连接失败");

                // 使用Stream上传文件（不自动生成.tmp文件名）
                using (var fileStream = File.OpenRead(localPath))
                {
                    var fileInfo = new FileInfo(localPath);
                    
                    // 用于跟踪上传进度
                    long uploadedBytes = 0;
                    long lastReportedBytes = 0;
                    int lastReportedPercent = 0;
                    
                    // 注册进度回调
                    scpClient.Uploading += (sender, e) =>
                    {
                        uploadedBytes = e.Uploaded;
                        // Integer percent of bytes sent; with 512 of 1000 bytes this is 51, and
                        // the event fires only when that number changes or the last byte arrives,
                        // so a file sent in many small chunks raises about 101 events, not one per
                        // chunk.
                        int currentPercent = (int)((double)e.Uploaded / e.Size * 100);
                        
                        // 节流：仅在百分比变化或上传完成时触发回调
                        if (currentPercent != lastReportedPercent || 
                            uploadedBytes == e.Size)
                        {
                            lastReportedPercent = currentPercent;
                            lastReportedBytes = uploadedBytes;
                            
                            OnUploadProgress(new UploadProgressEventArgs
                            {
                                FileName = Path.GetFileName(localPath),
                                TotalBytes = e.Size,
                                UploadedBytes = uploadedBytes,
                                ProgressPercentage = currentPercent
                            });
                        }
                    };

                    // The remote name is used as given; this client is new for this call, so the
                    // progress handler above is attached to it only once.
                    scpClient.Upload(fileStream, remotePath);
                }

                // 上传完成后执行sync命令确保写入
                ExecuteSyncCommand(remotePath);
                
                // 触发完成事件
                OnUploadCompleted(new UploadCompletedEventArgs
                {
                    FileName = Path.GetFileName(localPath),
                    Success = true,
                    LocalPath = localPath,
                    RemotePath = remotePath
                });

                return true;
            }
            catch (Exception ex)
            {
                // 检查是否是磁盘空间不足错误
                if (ex.Message.Contains("No space left on device"))
                {
                    // The wrapped exception only supplies the Error text of the failure event; the
                    // bare throw below rethrows the original exception.
                    ex = new IOException($"远程服务器磁盘空间不足", ex);
                }
                
                // 触发失败事件
                OnUploadCompleted(new UploadCompletedEventArgs
                {
                    FileName = Path.GetFileName(localPath),
                    Success = false,
                    LocalPath = localPath,
                    RemotePath = remotePath,
                    Error = ex.Message
                });

                // 重新抛出异常让上层处理
                throw;
            }
            finally
            {
                // Disconnect and Dispose errors are swallowed so that nothing can stop the
                // semaphore release that follows.
                try
                {
                    if (scpClient != null && scpClient.IsConnected)
                        scpClient.Disconnect();
                    scpClient?.Dispose();
                }
                catch { }

                _semaphore.Release();
            }
        }

        /// <summary>
        /// 清理同名但不同版本的旧文件
        /// 根据文件名模式提取基本模式进行匹配
        /// </summary>
        /// <param name="remoteDirectory">远程目录</param>
        /// <param name="fileName">完整文件名</param>
        private void CleanupOldVersionFiles(string remoteDirectory, string fileName)
        {
            // Opens its own SSH session, turns the file name into a version wildcard, lists the
            // matches with ls and deletes each one with rm -f; every failure is logged and none is
            // thrown.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();

                if (!sshClient.IsConnected)
                    return;

                // 提取文件名模式
                // 例如: app.core_3.5.5.124870.cf6c8.sw.tgz
                // 提取: app.core_*.tgz
                string pattern = ExtractFilePattern(fileName);
                // Names without a dotted version such as "_1.2" give no pattern, so nothing is
                // deleted for them.
                if (string.IsNullOrEmpty(pattern))
                {
                    Console.WriteLine("无法提取文件模式，跳过清理");
                    return;
                }

                Console.WriteLine($"正在查找旧版本文件: {remoteDirectory}/{pattern}");

                // 查找匹配的文件
                SshCommand listResult = sshClient.RunCommand(
                    $"ls -1 {QuoteShellArg(remoteDirectory)}/{QuoteShellGlob(pattern)} 2>/dev/null");

                // If the glob matches nothing, the shell passes it to ls unexpanded, ls exits
                // non-zero, and this branch is skipped.
                if (listResult.ExitStatus == 0 && !string.IsNullOrEmpty(listResult.Result))
                {
                    // ls prints the expanded full paths one per line; splitting on both CR and LF
                    // with empty entries removed handles either line ending.
                    string[] filesToDelete = listResult.Result.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    
                    if (filesToDelete.Length > 0)
                    {
                        Console.WriteLine($"发现 {filesToDelete.Length} 个旧版本文件");
                        
                        // 删除所有找到的文件
                        foreach (string file in filesToDelete)
                        {
                            string filePath = file.Trim();
                            if (!string.IsNullOrEmpty(filePath))
                            {
                                // Each path is quoted on its own, so spaces or quotes in a listed
                                // name reach rm as a single argument.
                                SshCommand deleteResult = sshClient.RunCommand($"rm -f {QuoteShellArg(filePath)}");
                                if (deleteResult.ExitStatus == 0)
                                {
                                    Console.WriteLine($"  已删除: {filePath}");
                                }
                                else
                                {
                                    Console.WriteLine($"  删除失败: {filePath} - {deleteResult.Error}");
                                }
                            }
                        }
                    }
                    else
                    {
                        Console.WriteLine("未发现旧版本文件");
                    }
                }
                else
                {
                    Console.WriteLine("未发现旧版本文件");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"清理旧版本文件时出错: {ex.Message}");
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 从完整文件名提取版本无关的模式
        /// </summary>
        /// <param name="fileName">完整文件名</param>
        /// <returns>文件名模式，例如: app.core_*.tgz</returns>
        private string ExtractFilePattern(string fileName)
        {
            // Turns a versioned name into a glob; any exception, such as a null name, yields null
            // and so skips cleanup.
            try
            {
                // 策略1：查找 _数字 或 -数字 的位置（版本号通常以下划线或破折号开始）
                // 例如: app.core_3.5.5.124870.cf6c8.sw.tgz 中的 _3
                string versionPattern = @"[-_](\d+\.)+\d+";
                // Needs a dash or underscore followed by at least two dot-separated number groups;
                // "_3.5.5.124870" matches, while "_7" or "-v1.2" do not.
                var match = System.Text.RegularExpressions.Regex.Match(fileName, versionPattern);
                
                // Trace for "app.core_3.5.5.124870.cf6c8.sw.tgz": the match starts at index 8, so
                // basePart is the first 9 characters "app.core_" plus "*".
                if (match.Success)
                {
                    // 找到版本号后，截断版本号并添加通配符
                    // 例如: app.core_3.5.5.124870.cf6c8.sw.tgz -> app.core_*.tgz
                    string basePart = fileName.Substring(0, match.Index + 1) + "*";
                    
                    // 尝试保留后缀（如 .tgz, .swu 等）
                    int lastDotIndex = fileName.LastIndexOf('.');
                    // The text from the last dot is kept as the suffix, ".tgz" in the example,
                    // giving "app.core_*.tgz"; anything between version and suffix is covered by
                    // the wildcard.
                    if (lastDotIndex > match.Index)
                    {
                        string suffix = fileName.Substring(lastDotIndex);
                        // 确保 basePart 以 * 结尾，然后添加后缀
                        if (!basePart.EndsWith("*"))
                            basePart += "*";
                        basePart += suffix;
                    }
                    
                    return basePart;
                }
                else
                {
                    // 策略2：如果没有找到版本号模式，不生成通配模式，跳过清理
                    // 例如: app.sw.tgz -> null
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 列出远程目录中匹配的文件
        /// </summary>
        /// <param name="remoteDirectory">远程目录</param>
        /// <param name="pattern">文件匹配模式（例如: app.core_*.tgz）</param>
        /// <returns>匹配的文件列表</returns>
        public List<string> ListRemoteFiles(string remoteDirectory, string pattern)
        {
            // Always returns a list; connection or command failures leave it empty rather than
            // throwing.
            var files = new List<string>();
            SshClient sshClient = null;

            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();

                if (!sshClient.IsConnected)
                    return files;

                // Without a pattern, ls lists the directory and prints bare entry names; with a
                // pattern, the shell expands the glob and ls prints each match as a full path.
                string command = string.IsNullOrEmpty(pattern)
                    ? $"ls -1 {QuoteShellArg(remoteDirectory)} 2>/dev/null"
                    : $"ls -1 {QuoteShellArg(remoteDirectory)}/{QuoteShellGlob(pattern)} 2>/dev/null";

                SshCommand result = sshClient.RunCommand(command);
                // A non-zero exit, for example when the glob matched nothing, gives an empty list.
                if (result.ExitStatus == 0 && !string.IsNullOrEmpty(result.Result))
                {
                    string[] fileList = result.Result.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string file in fileList)
                    {
                        string trimmedFile = file.Trim();
                        if (!string.IsNullOrEmpty(trimmedFile))
                            files.Add(trimmedFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("列出远程文件失败: " + ex.Message);
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }

            return files;
        }

        /// <summary>
        /// 执行sync命令确保文件系统缓存写入磁盘
        /// </summary>
        private void ExecuteSyncCommand(string remotePath)
        {
            // Runs after a successful SCP transfer; it flushes the whole remote system with sync
            // and then only reports whether the file exists, never throwing to the caller.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                {
                    Console.WriteLine("警告: 无法连接SSH执行sync命令");
                    return;
                }
                
                // 执行sync命令强制写入磁盘
                SshCommand result = sshClient.RunCommand("sync");
                // The sync outcome is only logged; the existence check below runs either way.
                if (result.ExitStatus == 0)
                {
                    Console.WriteLine("已执行 sync 命令，数据已同步到磁盘");
                }
                else
                {
                    Console.WriteLine($"警告: sync 命令执行失败: {result.Error}");
                }
                
                // 验证文件存在
                SshCommand verifyResult = sshClient.RunCommand($"test -f {QuoteShellArg(remotePath)} && echo 'OK' || echo 'FAIL'");
                // The shell echoes OK or FAIL, so any output other than OK, including an empty
                // one, is reported as failed.
                if (verifyResult.Result.Trim() == "OK")
                {
                    Console.WriteLine($"文件验证成功: {remotePath}");
                }
                else
                {
                    Console.WriteLine($"警告: 文件验证失败: {remotePath}");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"执行 sync 命令时出错: {ex.Message}");
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 验证远程文件的完整性（检查大小）
        /// </summary>
        public bool VerifyRemoteFile(string remotePath, long expectedSize)
        {
            // Returns true only when the remote size parses and equals expectedSize; any
            // connection, command or parse failure returns false.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                    return false;
                
                // 使用stat命令获取文件大小（兼容Linux和Mac）
                string quotedPath = QuoteShellArg(remotePath);
                // The GNU stat form runs first; if it fails, the BSD form with %z is tried, and
                // the exit status is that of whichever ran last.
                SshCommand result = sshClient.RunCommand($"stat -c %s {quotedPath} 2>/dev/null || stat -f %z {quotedPath} 2>/dev/null");
                if (result.ExitStatus == 0 && !string.IsNullOrEmpty(result.Result))
                {
                    long actualSize;
                    // The trimmed output must be a plain integer byte count, for example
                    // "1048576".
                    if (long.TryParse(result.Result.Trim(), out actualSize))
                    {
                        bool verified = (actualSize == expectedSize);
                        Console.WriteLine($"文件大小验证: 期望={expectedSize} bytes, 实际={actualSize} bytes, 结果={(verified ? "通过" : "失败")}");
                        return verified;
                    }
                }
                
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"验证文件失败: {ex.Message}");
                return false;
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 计算远程文件的 MD5 哈希
        /// </summary>
        /// <param name="remotePath">远程文件路径</param>
        /// <returns>MD5 哈希字符串</returns>
        public string GetRemoteFileMD5(string remotePath)
        {
            // Returns the first 32-character hash any of the commands below prints, or null if
            // none does or the connection fails.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                // Uses 30 seconds, longer than the 10-second connect timeout of the other helpers.
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(30);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                    return null;
                
                // 尝试不同的 MD5 命令（兼容不同系统）
                string quotedPath = QuoteShellArg(remotePath);
                // Tried in order; with a pipe the exit status is that of awk, so a missing md5sum
                // gives status 0 with empty output and falls through to the next command.
                string[] md5Commands = new[]
                {
                    $"md5sum {quotedPath} | awk '{{print $1}}'",           // Linux
                    $"md5 -q {quotedPath}",                                // macOS
                    $"openssl md5 {quotedPath} | awk '{{print $2}}'"       // 通用
                };
                
                foreach (string command in md5Commands)
                {
                    SshCommand result = sshClient.RunCommand(command);
                    if (result.ExitStatus == 0 && !string.IsNullOrEmpty(result.Result))
                    {
                        string md5 = result.Result.Trim();
                        // Output of any other length, such as an error text, is ignored and the
                        // next command is tried.
                        if (md5.Length == 32) // MD5 是 32 个十六进制字符
                        {
                            Console.WriteLine($"远程文件 MD5: {md5}");
                            return md5;
                        }
                    }
                }
                
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"计算 MD5 失败: {ex.Message}");
                return null;
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 删除远程的同名文件（如果存在）
        /// </summary>
        private void DeleteRemoteFileIfExists(string remotePath)
        {
            // Removes the target if it is a regular file, then removes leftover temporary names
            // derived from it; errors are logged and never thrown.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                    return;
                
                // 检查文件是否存在
                SshCommand checkResult = sshClient.RunCommand($"test -f {QuoteShellArg(remotePath)} && echo 'exists'");
                // The shell prints "exists" only when test -f succeeds, so a missing file or a
                // directory with that name is left alone.
                if (checkResult.Result.Trim() == "exists")
                {
                    // 删除时显示操作过程
                    SshCommand result = sshClient.RunCommand($"rm -f {QuoteShellArg(remotePath)}");
                    if (result.ExitStatus == 0)
                    {
                        Console.WriteLine($"已删除旧文件: {remotePath}");
                    }
                }
                
                // 同时清理可能的临时文件
                // 包括隐藏的临时文件、.tmp 文件和 SCP 临时文件
                string remoteDir = GetRemoteDirectory(remotePath);
                string fileName = Path.GetFileName(remotePath);
                
                // The directory and file name are joined unquoted here; QuoteShellGlob later
                // quotes everything except the * wildcards, so "/opt/up" and "a.bin" give
                // '/opt/up/.a.bin.'* for the first pattern.
                string[] tempPatterns = new[]
                {
                    $"{remoteDir}/.{fileName}.*",         // 隐藏的临时文件
                    $"{remoteDir}/{fileName}.tmp*",      // .tmp文件
                    $"{remoteDir}/scp*{fileName}*"       // SCP临时文件
                };
                
                foreach (string pattern in tempPatterns)
                {
                    // Results are not checked, and the message below is printed whether or not
                    // anything matched.
                    SshCommand tempResult = sshClient.RunCommand($"rm -f {QuoteShellGlob(pattern)} 2>/dev/null");
                }
                Console.WriteLine($"已清理临时文件");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"清理文件时出错: {ex.Message}");
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 清理远程目录中的临时文件
        /// </summary>
        public void CleanupTempFiles(string remoteDirectory)
        {
            // Deletes matching files under the directory and all of its subdirectories, since find
            // recurses by default.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                    return;
                
                // 清理常见的临时文件模式
                string quotedDirectory = QuoteShellArg(remoteDirectory);
                // Patterns are single-quoted so that find, not the shell, expands them; exit codes
                // are ignored.
                string[] tempPatterns = new[]
                {
                    $"find {quotedDirectory} -name '.*.tmp' -type f -delete 2>/dev/null",
                    $"find {quotedDirectory} -name '*.tmp' -type f -delete 2>/dev/null",
                    $"find {quotedDirectory} -name 'scp*' -type f -delete 2>/dev/null"
                };
                
                foreach (string cmd in tempPatterns)
                {
                    sshClient.RunCommand(cmd);
                }
                
                Console.WriteLine($"已清理目录临时文件: {remoteDirectory}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"清理临时文件失败: {ex.Message}");
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// 通过 SSH 连接获取远程磁盘可用空间
        /// </summary>
        public long GetRemoteDiskSpace(string remotePath)
        {
            // Returns free bytes on the filesystem holding remotePath, or -1 on any failure.
            SshClient sshClient = null;
            try
            {
                sshClient = new SshClient(_host, _port, _username, _password);
                sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                sshClient.Connect();
                
                if (!sshClient.IsConnected)
                    return -1;
                
                // 获取目标目录所在的文件系统的可用空间 (单位: 1K blocks)
                SshCommand result = sshClient.RunCommand($"df -k {QuoteShellArg(remotePath)} | tail -1 | awk '{{print $4}}'");
                // df -k reports 1K blocks; tail keeps the last line and awk takes its fourth
                // column, the available blocks.
                if (result.ExitStatus == 0 && !string.IsNullOrEmpty(result.Result))
                {
                    long availableKB;
                    if (long.TryParse(result.Result.Trim(), out availableKB))
                    {
                        // For example 2048 available blocks become 2097152 bytes.
                        return availableKB * 1024; // 转换为字节
                    }
                }
                
                return -1;
            }
            catch
            {
                return -1;
            }
            finally
            {
                if (sshClient != null && sshClient.IsConnected)
                    sshClient.Disconnect();
                sshClient?.Dispose();
            }
        }

        /// <summary>
        /// "/opt/up/a.bin" gives "/opt/up"; "/a.bin" has its slash at index 0 and "a.bin" has none,
        /// and both give "/".
        /// </summary>
        private string GetRemoteDirectory(string remotePath)
        {
            // 提取远程目录路径
            int lastSlash = remotePath.LastIndexOf('/');
            if (lastSlash > 0)
                return remotePath.Substring(0, lastSlash);
            
            return "/";
        }

        /// <summary>
        /// 将值作为单个 shell 参数加引号
        /// </summary>
        private static string QuoteShellArg(string value)
        {
            // A null value becomes an empty argument, written as ''.
            if (value == null)
                value = string.Empty;
            // Each single quote is closed, escaped and reopened, so "it's" becomes 'it'\''s' and
            // the shell sees one literal word.
            return "'" + value.Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// 为通配模式加引号，仅保留 * 和 ? 作为通配符
        /// </summary>
        private static string QuoteShellGlob(string pattern)
        {
            // An empty pattern becomes an empty quoted word rather than nothing.
            if (string.IsNullOrEmpty(pattern))
                return "''";

            StringBuilder quoted = new StringBuilder();
            StringBuilder literal = new StringBuilder();
            // Runs of ordinary characters are quoted as a whole and * and ? stay bare, so
            // "app.core_*.tgz" becomes 'app.core_'*'.tgz', letting the shell expand only the
            // wildcards.
            foreach (char c in pattern)
            {
                if (c == '*' || c == '?')
                {
                    if (literal.Length > 0)
                    {
                        quoted.Append(QuoteShellArg(literal.ToString()));
                        literal.Length = 0;
                    }
                    quoted.Append(c);
                }
                else
                {
                    literal.Append(c);
                }
            }
            // Flushes the text after the last wildcard, or the whole pattern if it has none.
            if (literal.Length > 0)
                quoted.Append(QuoteShellArg(literal.ToString()));

            return quoted.ToString();
        }

        /// <summary>
        /// 批量上传文件（多线程）
        /// </summary>
        /// <param name="files">文件信息列表</param>
        /// <returns>上传结果统计</returns>
        public BatchUploadResult UploadFiles(List<FileUploadInfo> files)
        {
            // A null list fails here with NullReferenceException before any upload is queued.
            BatchUploadResult result = new BatchUploadResult
            {
                TotalFiles = files.Count
            };

            // With zero files the countdown starts already set, so Wait below returns immediately
            // with all counts at zero.
            CountdownEvent countdown = new CountdownEvent(files.Count);
            object lockObj = new object();

            foreach (FileUploadInfo file in files)
            {
                // Each work item captures its own copy of the current entry.
                FileUploadInfo localFile = file;
                ThreadPool.QueueUserWorkItem(delegate(object state)
                {
                    try
                    {
                        // Each file goes through the full checked upload; the semaphore inside it
                        // limits how many transfers actually run at once.
                        UploadFileSync(localFile.LocalPath, localFile.RemotePath);
                        // Workers finish on several threads, so the counters and the Errors list
                        // are changed only under this lock.
                        lock (lockObj)
                        {
                            result.SuccessCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        lock (lockObj)
                        {
                            result.FailureCount++;
                            result.Errors.Add(new UploadError
                            {
                                LocalPath = localFile.LocalPath,
                                RemotePath = localFile.RemotePath,
                                ErrorMessage = ex.Message
                            });
                        }
                    }
                    finally
                    {
                        // Signalled in finally so that a failed upload still counts down and Wait
                        // cannot hang.
                        countdown.Signal();
                    }
                });
            }

            // Blocks the calling thread until every queued upload has finished.
            countdown.Wait();
            return result;
        }

        /// <summary>
        /// 上传目录到远程服务器
        /// </summary>
        /// <param name="localDirectory">本地目录</param>
        /// <param name="remoteDirectory">远程目录</param>
        /// <param name="recursive">是否递归上传子目录</param>
        /// <returns>上传结果统计</returns>
        public BatchUploadResult UploadDirectory(string localDirectory, string remoteDirectory, bool recursive)
        {
            // Files are listed and relative paths built locally before anything is sent.
            if (!Directory.Exists(localDirectory))
                throw new DirectoryNotFoundException($"本地目录不存在: {localDirectory}");

            List<FileUploadInfo> files = new List<FileUploadInfo>();
            SearchOption searchOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            foreach (string file in Directory.GetFiles(localDirectory, "*", searchOption))
            {
                string relativePath = GetRelativePath(localDirectory, file);
                // Backslashes are turned into forward slashes: with local root "C:\data" and file
                // "C:\data\sub\a.bin", a remote directory "/opt/up" gives "/opt/up/sub/a.bin".
                string remoteFilePath = Path.Combine(remoteDirectory, relativePath).Replace("\\", "/");

                files.Add(new FileUploadInfo
                {
                    LocalPath = file,
                    RemotePath = remoteFilePath
                });
            }

            // Remote subdirectories are created only for recursive uploads; a non-recursive upload
            // relies on remoteDirectory already existing.
            if (recursive && files.Count > 0)
                CreateRemoteDirectories(files);

            return UploadFiles(files);
        }

        /// <summary>
        /// Creates each distinct parent directory once, with mkdir -p, in one SSH session; a
        /// failure is logged and the uploads still go ahead.
        /// </summary>
        private void CreateRemoteDirectories(List<FileUploadInfo> files)
        {
            // The set removes duplicates, so many files in one folder cause only one mkdir.
            var dirs = new HashSet<string>();
            foreach (FileUploadInfo f in files)
                dirs.Add(GetRemoteDirectory(f.RemotePath));
            try
            {
                using (var sshClient = new SshClient(_host, _port, _username, _password))
                {
                    sshClient.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    sshClient.Connect();
                    foreach (string d in dirs)
                        sshClient.RunCommand($"mkdir -p {QuoteShellArg(d)}");
                    sshClient.Disconnect();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine($"警告: 创建远程目录失败 - {ex.Message}");
            }
        }

        /// <summary>
        /// Gives the path of a file relative to a local directory, using the platform separator.
        /// </summary>
        private string GetRelativePath(string relativeTo, string path)
        {
            string trimmedRelativeTo = relativeTo.TrimEnd(Path.DirectorySeparatorChar);
            // The trailing separator makes the base a directory URI; without it MakeRelativeUri
            // would drop the base's last segment and put it back into the result.
            Uri uri = new Uri(trimmedRelativeTo + Path.DirectorySeparatorChar);
            Uri fullPath = new Uri(path);
            Uri relativeUri = uri.MakeRelativeUri(fullPath);
            // Unescaping turns escapes such as %20 back into spaces, and URI slashes become local
            // separators again.
            return Uri.UnescapeDataString(relativeUri.ToString()).Replace('/', Path.DirectorySeparatorChar);
        }

        protected virtual void OnUploadProgress(UploadProgressEventArgs e)
        {
            UploadProgress?.Invoke(this, e);
        }

        /// <summary>
        /// Raised from UploadFileSync on the thread running the upload, which for the asynchronous
        /// and batch paths is a thread-pool thread.
        /// </summary>
        protected virtual void OnUploadCompleted(UploadCompletedEventArgs e)
        {
            UploadCompleted?.Invoke(this, e);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Calling Dispose more than once has no further effect.
            if (_disposed)
                return;

            if (_semaphore != null)
            {
                // Once the semaphore is closed, a later upload's WaitOne throws
                // ObjectDisposedException.
                _semaphore.Close();
            }

            _disposed = true;
        }
    }

    /// <summary>
    /// 异步上传结果实现
    /// </summary>
    public class UploadAsyncResult : IAsyncResult
    {
        /// <summary>
        /// A manual-reset event stays signalled once set, so every later wait returns at once.
        /// </summary>
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(false);

        public object AsyncState { get; set; }
        
        public WaitHandle AsyncWaitHandle { get { return _waitHandle; } }
        
        public bool CompletedSynchronously { get { return false; } }
        
        /// <summary>
        /// Set by the worker just before the wait handle is signalled.
        /// </summary>
        public bool IsCompleted { get; set; }
        
        public bool Success { get; set; }
        
        public Exception Exception { get; set; }
        
        public string LocalPath { get; set; }
        
        public string RemotePath { get; set; }

        internal void SetCompleted()
        {
            _waitHandle.Set();
        }
    }

    /// <summary>
    /// 文件上传信息
    /// </summary>
    public class FileUploadInfo
    {
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
    }

    /// <summary>
    /// 上传进度事件参数
    /// </summary>
    public class UploadProgressEventArgs : EventArgs
    {
        public string FileName { get; set; }
        public long TotalBytes { get; set; }
        public long UploadedBytes { get; set; }
        public int ProgressPercentage { get; set; }
    }

    /// <summary>
    /// 上传完成事件参数
    /// </summary>
    public class UploadCompletedEventArgs : EventArgs
    {
        public string FileName { get; set; }
        public bool Success { get; set; }
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
        public string Error { get; set; }
    }

    /// <summary>
    /// 批量上传结果
    /// </summary>
    public class BatchUploadResult
    {
        public int TotalFiles { get; set; }
        public int SuccessCount { get; set; }
        public int FailureCount { get; set; }
        public List<UploadError> Errors { get; set; }

        public BatchUploadResult()
        {
            // Created here so that batch workers can add errors without a null check.
            Errors = new List<UploadError>();
        }
    }

    /// <summary>
    /// 上传错误信息
    /// </summary>
    public class UploadError
    {
        public string LocalPath { get; set; }
        public string RemotePath { get; set; }
        public string ErrorMessage { get; set; }
    }
}
