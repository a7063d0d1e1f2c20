/*
 * Wraps one SSH connection: the constructor connects at once and opens an interactive shell whose
 * output is decoded, echoed to the console and passed to MessageCallbackHandler. File transfers
 * each open their own SCP client with the stored credentials and run on a background task. Remote
 * directory listing goes through the shell: a command followed by an echoed marker is written, and
 * the caller blocks until ReceiveData sees the marker in the collected output, then splits that
 * output into whitespace-separated names. After an upload, fixed echo commands are sent to the
 * same shell. Close ends the SSH session.
 */
using Renci.SshNet;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.IO;
using System.Security.AccessControl;

namespace DSP.View.SSH
{
    public class SshHelper
    {
        /// <summary>
        /// Host
        /// </summary>
        private readonly string IPAddress = string.Empty;
        /// <summary>
        /// Port
        /// </summary>
        private readonly int Port = 22;

        /// <summary>
        /// Kept with the host and port so every transfer can open a separate SCP connection with
        /// the same login.
        /// </summary>
        private readonly String UserName;
        private readonly String PassWord;
        public Action<string> MessageCallbackHandler { get; set; }

        private SshClient _sshClient;
        private ShellStream _shellStream;
        /// <summary>
        /// Shared between the thread waiting in RunCommandBeginBack and the thread that raises
        /// DataReceived: while the flag is set, shell output accumulates in commandOutput until the
        /// marker arrives and the event is signalled. The event stays null until the first listing,
        /// which is why ReceiveData calls it with ?.
        /// </summary>
        bool isCommandRunning = false;
        string commandOutput = string.Empty;
        ManualResetEvent _resetEvent = null;

        /// <summary>
        /// 使用凭据登录
        /// </summary>
        /// <param name="host">SSH主机</param>
        /// <param name="port">SSH端口</param>
        /// <param name="userName">账号</param>
        /// <param name="password">密码</param>
        public SshHelper(string host, int port, string userName, string password)
        {
            _sshClient = new SshClient(host, port, userName, password);
            IPAddress = host;
            Port = port;
            UserName = userName;
            PassWord = password;
            // Connects straight away, so an unreachable host or a rejected login throws from the
            // constructor; the bare throw in the catch keeps the original exception.
            ConnectRemoteTerminaiServer();
        }

        #region 远程会话

        /// <summary>
        /// 连接远程终端服务器
        /// </summary>
        private void ConnectRemoteTerminaiServer()
        {
            try
            {
                if (_sshClient != null)
                {
                    _sshClient.Connect();
                    // Opens a vt100 shell of 80 columns by 24 rows (800x600 pixels) with a
                    // 1024-byte buffer; DataReceived is the only path by which shell output
                    // reaches this class.
                    _shellStream = _sshClient.CreateShellStream("vt100", 80, 24, 800, 600, 1024);
                    _shellStream.DataReceived += ReceiveData;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 接收终端响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiveData(object sender, Renci.SshNet.Common.ShellDataEventArgs e)
        {
            // Bytes outside ASCII decode to '?', so non-ASCII names in a listing come through
            // altered.
            string stringData = Encoding.ASCII.GetString(e.Data);
            Console.WriteLine(stringData);
            MessageCallbackHandler?.Invoke(stringData);
            // Output is stored only while a listing waits for it; output from RunCommand reaches
            // the console and callback but is never collected.
            if (isCommandRunning)
            {
                commandOutput += stringData;
                // The whole output so far is searched, so a marker split across two chunks is
                // still found.
                if (Regex.IsMatch(commandOutput, @"(?<!"")\[funnylog\}"))//检测是否接受完成
                {
                    isCommandRunning = false;
                    _resetEvent?.Set();
                }
            }
        }

        /// <summary>
        /// 执行终端命令
        /// </summary>
        /// <param name="command"></param>
        private void RunCommand(string command)
        {
            try
            {
                if (_sshClient != null && _sshClient.IsConnected)
                {
                    // The marker echo is appended but isCommandRunning is not set, so nothing
                    // waits for it; the call returns once the line is written, and a disconnected
                    // client makes it do nothing.
                    _shellStream.WriteLine(command + ";echo \"[funnylog}\"");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="stream">本地文件流</param>
        /// <param name="remotePath">远端路径</param>
        /// <returns></returns>
        public Task UploadFile(Stream stream, string remotePath)
        {
            // Returns at once; failures are written to the console and then fault the task.
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // A new SCP connection per call, separate from the shell session; it is
                    // disconnected and disposed at the end of the using block.
                    using (ScpClient client = new ScpClient(IPAddress, Port, UserName, PassWord))
                    {
                        client.Connect();
                        client.ErrorOccurred += (sender, e) =>
                        {
                            Console.WriteLine("Exception=" + e.Exception.Message);
                        };
                        bool isUploadSuccess = false;
                        // The stream is not disposed here, so the caller still owns it.
                        client.Upload(stream, remotePath);
                        Console.WriteLine(string.Format("Upload {0}", stream));
                        // Upload throws on failure, so reaching this line means the transfer
                        // finished and the commands below are always sent.
                        isUploadSuccess = true;
                        if (isUploadSuccess)//上传成功后执行终端命令
                        {
                            // These go to the interactive shell, not the SCP connection, with 100
                            // ms pauses between them; RunCommand logs its own errors, so they
                            // never fault the task.
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 9");
                        }
                        client.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("UploadFile Exception" + ex.Message);
                    throw;
                }
            });
        }

        public Task UploadFile(JsonModel jsonModel)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    using (ScpClient client = new ScpClient(IPAddress, Port, UserName, PassWord))
                    {
                        client.Connect();
                        client.ErrorOccurred += (sender, e) =>
                        {
                            Console.WriteLine("Exception=" + e.Exception.Message);
                        };
                        bool isUploadSuccess = false;
                        // Each entry is [local path, remote path]; a missing local file is logged
                        // and skipped rather than failing the batch.
                        foreach (List<string> item in jsonModel.upload.file)
                        {
                            if (File.Exists(item[0]))
                            {
                                using (FileStream s = new FileStream(item[0], FileMode.Open, FileAccess.Read))
                                {
                                    string remotePath = item[1];
                                    client.Upload(s, remotePath);

                                    Console.WriteLine(string.Format("Upload {0}", item));
                                    isUploadSuccess = true;
                                }
                            }
                            else
                            {
                                Console.WriteLine(string.Format("{0} not exsit", item));
                            }
                        }
                        // Commands are sent only if at least one file was uploaded: with entries
                        // for a missing file and an existing a.txt, a.txt is sent and the commands
                        // run; with only missing files, nothing is sent.
                        if (isUploadSuccess)//上传成功后执行终端命令
                        {
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 6");
                            Thread.Sleep(100);
                            RunCommand("echo 9");
                        }
                        client.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("UploadFile Exception" + ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="jsonModel">下载的文件与目录列表</param>
        /// <returns></returns>
        public Task DownloadFile(JsonDownload jsonModel)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    using (ScpClient client = new ScpClient(IPAddress, Port, UserName, PassWord))
                    {
                        client.Connect();
                        client.ErrorOccurred += (sender, e) =>
                        {
                            Console.WriteLine("Exception=" + e.Exception.Message);
                        };
                        // A missing file list starts empty, so folders alone are still downloaded.
                        if (jsonModel.download.file == null)
                        {
                            jsonModel.download.file = new List<List<string>>();
                        }
                        // Each dir entry is [remote directory, local directory]. Every listed name
                        // becomes a file entry joined with '/': listing /data giving a.txt with
                        // local folder out adds [/data/a.txt, out/a.txt]. These entries are added
                        // to the caller's JsonDownload object, so it is changed by this call.
                        foreach (var dirItem in jsonModel.download.dir)
                        {
                            // Blocks this task until the shell returns the listing.
                            var dirList = RunCommandBeginBack(dirItem[0]);
                            dirList.ForEach(x =>
                            {
                                jsonModel.download.file.Add(new List<string> { dirItem[0] + "/" + x, dirItem[1] + "/" + x, });
                            });
                        }
                        foreach (List<string> item in jsonModel.download.file)
                        {
                            try
                            {
                                // File.OpenWrite does not truncate, so the old file is deleted
                                // first; otherwise a shorter download would keep the tail of the
                                // previous content.
                                if (File.Exists(item[1])) {
                                    File.Delete(item[1]);
                                }

                                //path
                                string path = System.IO.Path.GetDirectoryName(item[1]);

                                // Creates the whole parent chain if needed and returns the
                                // existing directory otherwise.
                                DirectoryInfo di = Directory.CreateDirectory(path);

                                DirectorySecurity ds = di.GetAccessControl();
                                // Grants the current user full control on the target folder,
                                // inherited by files and subfolders, but NoPropagateInherit limits
                                // it to direct children.
                                ds.AddAccessRule(new FileSystemAccessRule(Environment.UserName, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit,     PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                                di.SetAccessControl(ds);

                                using (FileStream s = File.OpenWrite(item[1]))
                                {
                                    string remotePath = item[0];
                                    client.Download(remotePath, s);

                                    Console.WriteLine("下拉文件:" + item[1] + " 成功 ");
                                }
                            }catch(Exception e)
                            {
                                // An ScpException is treated as a missing remote file: that entry
                                // is skipped and the loop goes on; any other error ends the whole
                                // download and faults the task.
                                if (e is Renci.SshNet.Common.ScpException) {
                                    Console.WriteLine("远程文件不存在，忽略");
                                } else {
                                    throw;
                                }
                            }
                        }
                        client.Disconnect();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("UploadFile Exception" + ex.Message);
                    throw;
                }
            });
        }

        /// <summary>
        /// 执行终端命令并返回数据
        /// </summary>
        /// <param name="path"></param>
        private List<string> RunCommandBeginBack(string path)
        {
            if (_shellStream != null)
            {
                // A fresh unsignalled event and the flag are set before the command is written, so
                // output that arrives at once is already collected.
                _resetEvent = new ManualResetEvent(false);
                isCommandRunning = true;
                // -1 puts one name per line and -p adds a trailing / to directories; the path is
                // quoted so spaces or shell characters in it are taken literally.
                _shellStream.WriteLine("ls -1p " + QuoteShellArgument(path) + ";echo \"[funnylog}\"");
                // There is no timeout; the call returns only after ReceiveData sees the marker.
                _resetEvent.WaitOne();
                string TempOutput = commandOutput;
                // Cleared so the next listing starts from empty output.
                commandOutput = string.Empty;
                return ExtractValuesWithRegex(TempOutput);
            }
            // Without a shell stream the result is null rather than an empty list.
            return null;
        }

        /// <summary>
        /// 将参数用单引号包裹，避免被终端解析为命令
        /// </summary>
        /// <param name="value"></param>
        private static string QuoteShellArgument(string value)
        {
            if (value == null)
            {
                return "''";
            }
            // Each embedded quote becomes '\'' (close, escaped quote, reopen): it's becomes
            // 'it'\''s'. A null value gives the empty argument ''.
            return "'" + value.Replace("'", "'\\''") + "'";
        }


        private List<string> ExtractValuesWithRegex(string input)
        {
            // 使用 Regex 提取文本中的值
            string pattern = @"(?<=\s|^)[^\s]+(?=\s|$)"; // 使用正向零宽断言
            // Matches maximal runs of non-whitespace, in effect splitting on any whitespace:
            // "a.txt\r\nsub/\n" gives a.txt and sub/, and input with no such run gives an empty
            // list.
            MatchCollection matches = Regex.Matches(input, pattern);

            List<string> extractedValues = new List<string>();

            foreach (Match match in matches)
            {
                extractedValues.Add(match.Value);
            }

            return extractedValues;
        }

        /// <summary>
        /// Ends only the shell session; SCP connections are opened and closed by each transfer.
        /// </summary>
        public void Close()
        {
            _sshClient?.Disconnect(); 
            _sshClient?.Dispose();
        }

        #endregion
    }
}
