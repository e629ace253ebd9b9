/*
 * Downloads game data over HTTP and keeps the file manifest and progress state for it in one
 * shared instance. Syn fetches a JSON manifest for the bundled resource version and rebuilds the
 * FileEntities list, which GetFileEntity then searches by level number. Level files arrive either
 * by a blocking copy (SynDownLoadLevel) or by a begin/end chain in which AsyDownLoadLevel starts
 * the request, ResponseCallback opens the body and ReadDataCallback loops over the chunks, all
 * reporting through NetWorkState. APKDownLoad reads a release JSON and passes its URL, size and
 * MD5 to Resume2BreakDownLoad. That method continues a partial file on a background thread and
 * updates progress until DownLoadSuspend sets isStop; it deletes a complete file whose hash does
 * not match.
 */
using System.Threading;
using System.IO;
using UnityEngine;
using System.Net;
using JsonMapper = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;
using System;
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;


namespace Assets.Scripts.net
{
    public class HotUpdateHelper
    {
        /// <summary>
        /// PlayerPrefs key under which SetLocalVersion stores a version string.
        /// </summary>
        private const string fileVersionUTC = "fileVersionUTC";
        /// <summary>
        /// Set to true by SetFileEntities when the server's updateTime differs from the local
        /// version; this class never sets it back to false.
        /// </summary>
        private bool _needUpdate = false;

        /// <summary>
        /// The constructor is private, so every caller shares this one instance, together with its
        /// manifest, state and thread.
        /// </summary>
        public static readonly HotUpdateHelper instance = new HotUpdateHelper();

        /// <summary>
        /// Percentage written by the download thread in Resume2BreakDownLoad; for example, 512 of
        /// 2048 bytes gives 25.
        /// </summary>
        public float progress { get; private set; }
        /// <summary>
        /// Written from the calling thread, from async callbacks and from the sync download; it
        /// stays UnStart until a level download begins, then moves to DownLoading, then DownLoaded
        /// or Break.
        /// </summary>
        public NetState NetWorkState = NetState.UnStart;

        /// <summary>
        /// Directory the async level download writes into.
        /// </summary>
        private string _path { get { return Application.persistentDataPath; } }
        /// <summary>
        /// AsyDownLoadLevel sets this, and ResponseCallback reads it only when the response
        /// arrives, so it always names the file of the most recent AsyDownLoadLevel call.
        /// </summary>
        private string _assetName = string.Empty;
        /// <summary>
        /// Shared manifest: SetFileEntities clears and refills it, and GetFileEntity and
        /// GetFileEntities read it.
        /// </summary>
        private readonly FileEntities m_fileEntities = new FileEntities();

        /// <summary>
        /// Checked once per chunk by the download thread; DownLoadSuspend sets it and each
        /// Resume2BreakDownLoad call clears it.
        /// </summary>
        private bool isStop;
        /// <summary>
        /// Holds only the thread of the latest Resume2BreakDownLoad call.
        /// </summary>
        private Thread thread;


        private HotUpdateHelper()
        {

        }



        private void SetLocalVersion(string utc)
        {
            PlayerPrefs.SetString(fileVersionUTC, utc);
        }

        /// <summary>
        /// Returns the bundled Constants.ResourcesUtc; the PlayerPrefs value written by
        /// SetLocalVersion is not read here.
        /// </summary>
        private string GetLocalVersion()
        {
            return Constants.ResourcesUtc;
        }

        /// <summary>
        /// Blocking GET. It returns the body text only for status 200 with a stream. It returns
        /// null for any other status, for a missing stream, or for any exception, which includes
        /// the timeout.
        /// </summary>
        public string GetServerInfo(string url)
        {
            var uri = new Uri(url);
            var request = HttpRequreUtils.createHttpWebReqest(uri);
            // Timeout in milliseconds, so the caller blocks for at most about two seconds while
            // waiting for the response.
            request.Timeout = 2000;
            try
            {
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        response.Close();
                        return null;
                    }
                    var stream = response.GetResponseStream();
                    if (stream != null)
                    {
                        var reader = new StreamReader(stream);
                        string versionJson = reader.ReadToEnd();
                        Debug.Log("req...." + versionJson);
                        reader.Close();
                        stream.Close();
                        response.Close();
                        return versionJson;
                    }
                    else
                    {
                        response.Close();
                        return null;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log("GetServerInfo" + e);
                return null;
            }
        }


        /// <summary>
        /// Blocking download into path. A non-200 status sets Break and leaves the file alone.
        /// After the whole stream is copied the state becomes DownLoaded. Exceptions from
        /// GetResponse are not caught here, so they reach the caller.
        /// </summary>
        public void SynDownLoadLevel(string url, string path)
        {

            var uri = new Uri(url);
            var request = HttpRequreUtils.createHttpWebReqest(uri);
            using (var response = request.GetResponse() as HttpWebResponse)
            {
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    NetWorkState = NetState.Break;
                    response.Close();
                    return;
                }

                var stream = response.GetResponseStream();
                if (stream != null)
                {
                    using FileStream fs = new FileStream(path, FileMode.Create);
                    byte[] bArr = new byte[1024];
                    // Copies in 1 KB chunks; Read returns 0 only at the end of the stream, which
                    // ends the loop.
                    int size = stream.Read(bArr, 0, bArr.Length);
                    while (size > 0)//If size is greater than 0, write the bArr array to the file.
                    {
                        fs.Write(bArr, 0, size);
                        size = stream.Read(bArr, 0, bArr.Length);

                    }
                    NetWorkState = NetState.DownLoaded;
                    fs.Close();
                    stream.Close();
                    response.Close();
                }
                response.Close();
            }
        }

        public void SynDownLoadLevel(int no, string path)
        {
            NetWorkState = NetState.DownLoading;
            // The number is not zero-padded here; for example, 7 gives DownLoadUrl + "7.txt",
            // unlike the "_007.txt" form used by AsyDownLoadLevel.
            string url = string.Format(Constants.DownLoadUrl + "{0}.txt", no);
            SynDownLoadLevel(url, path);

        }



        /// <summary>
        /// Expects a JSON object. Its "updateTime" key is compared with the local version, and its
        /// "entities" array holds objects with id, fileSize and fileMd5. Other keys are ignored. An
        /// empty or null response leaves the list empty, because it was already cleared.
        /// </summary>
        private void SetFileEntities()
        {

            m_fileEntities.Entities.Clear();
            string versionUTC = GetLocalVersion();

            string url = Constants.EntityUrl + versionUTC;

            var entitiesJson = GetServerInfo(url);

            if (!string.IsNullOrEmpty(entitiesJson))
            {
                JsonData data = JsonMapper.ToObject(entitiesJson);

                foreach (System.Collections.DictionaryEntry item in data as System.Collections.IDictionary)
                {
                    var key = item.Key.ToString();
                    switch (key)
                    {
                        case "updateTime":
                            {
                                var vercode = item.Value.ToString();
                                // The comparison is an exact string match; any difference at all
                                // marks an update and records the server's value.
                                if (!vercode.Equals(versionUTC))
                                {
                                    _needUpdate = true;
                                    m_fileEntities.UpdateTime = vercode;

                                }
                            }
                            break;
                        case "entities":
                            {
                                var entities = item.Value as JsonData;
                                for (int i = 0; i < entities.Count; i++)
                                {
                                    var id = entities[i]["id"].ToString();
                                    var fileSize = (int)entities[i]["fileSize"];
                                    var fileMd5 = entities[i]["fileMd5"].ToString();
                                    FileEntity fileEntity = new FileEntity(id, fileSize, fileMd5);
                                    m_fileEntities.Entities.Add(fileEntity);
                                }
                            }
                            break;

                    }



                }



            }




        }

        /// <summary>
        /// Linear search that returns the first entry whose Id contains the number formatted with
        /// at least three digits. For example, 7 becomes "007" and matches "level_007", and 1234
        /// stays "1234". It returns null when no entry matches.
        /// </summary>
        public FileEntity GetFileEntity(int i)
        {

            for (int j = 0; j < m_fileEntities.Entities.Count; j++)
            {
                if (m_fileEntities.Entities[j].Id.Contains(i.ToString("d3")))
                {
                    return m_fileEntities.Entities[j];
                }
            }
            return null;
        }

        public FileEntities GetFileEntities(int i)
        {
            return m_fileEntities;
        }

        public void Syn()
        {
            // The manifest is refreshed only when a connection is possible; otherwise the previous
            // list stays in place.
            if (NetworkHelper.CanConnect())
            {
                SetFileEntities();
            }

        }

        /// <summary>
        /// Returns at once; the response is handled by ResponseCallback on a background callback.
        /// For example, 7 requests DownLoadUrl + "_007.txt" and saves the result as level_7.dat.
        /// </summary>
        public void AsyDownLoadLevel(int no)
        {
            NetWorkState = NetState.DownLoading;
            string url = string.Format(Constants.DownLoadUrl + "_{0}.txt", no.ToString("d3"));
            Debug.Log(url);
            _assetName = string.Format("level_{0}.dat", no);
            Debug.Log(_assetName);
            var uri = new Uri(url);
            var request = HttpRequreUtils.createHttpWebReqest(uri);
            if (request != null)
            {
                request.BeginGetResponse(ResponseCallback, request);
            }
        }

        /// <summary>
        /// Completes the request started by AsyDownLoadLevel. A missing response or any status
        /// other than 200 sets Break and ends the chain.
        /// </summary>
        private void ResponseCallback(IAsyncResult ar)
        {
            var request = ar.AsyncState as HttpWebRequest;
            if (request == null)
            {
                return;
            }

            if (request.HaveResponse)
            {
                HttpWebResponse response;
                try
                {
                    response = request.EndGetResponse(ar) as HttpWebResponse;
                }
                catch (WebException e)
                {
                    // For HTTP error statuses, the WebException still carries the server's
                    // response, so its status can be checked below; when no response exists at
                    // all, this is null.
                    response = e.Response as HttpWebResponse;
                }
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    NetWorkState = NetState.Break;
                    if (response != null)
                    {
                        response.Close();
                    }
                    return;
                }

                Debug.Log(_path + "/" + _assetName);
                // Carries the buffer, the output stream and the response through every read
                // callback, so no other field is needed between chunks.
                var state = new WebReqState(_path + "/" + _assetName);
                state.WebResponse = response;
                var stream = response.GetResponseStream();

                state.OrginalStream = stream;

                // Begin reading the contents of the response.
                stream.BeginRead(state.Buffer, 0, WebReqState.BufferSize, ReadDataCallback, state);
            }
            else
            {
                NetWorkState = NetState.Break;
            }
        }

        /// <summary>
        /// Each call writes the chunk it received and starts the next read, forming a loop. When
        /// EndRead returns 0, the file, the stream and the response are closed and the state
        /// becomes DownLoaded.
        /// </summary>
        private void ReadDataCallback(IAsyncResult ar)
        {
            WebReqState state = ar.AsyncState as WebReqState;
            int read = state.OrginalStream.EndRead(ar);

            if (read > 0)
            {
                // Call the Read method again to read the next buffer.
                state.fs.Write(state.Buffer, 0, read);
                // Flushing after each chunk keeps the bytes received so far on disk.
                state.fs.Flush();
                state.OrginalStream.BeginRead(state.Buffer, 0, WebReqState.BufferSize, ReadDataCallback, state);
            }
            else
            {
                state.fs.Close();
                state.OrginalStream.Close();
                state.WebResponse.Close();
                NetWorkState = NetState.DownLoaded;
                Debug.Log(_assetName + ":::: success");
            }
        }

        /// <summary>
        ///     支持断点下载的下载方法
        /// </summary>
        /// <param name="name">文件名</param>
        /// <param name="fileDirectory">保存的文件夹</param>
        /// <param name="url">下载链接</param>
        /// <param name="fileSize">文件大小</param>
        /// <param name="MD5">本地文件校验</param>
        public void Resume2BreakDownLoad(string name, string fileDirectory, string url, int fileSize, string MD5)
        {
            // Returns immediately; the work runs on a background thread. The length of the
            // existing file is the resume point. For example, with 307200 bytes present out of
            // 1024000, bytes are requested from offset 307200 and appended. A file already at or
            // above fileSize triggers no request.
            Debug.Log("fileDirectory:" + fileDirectory);
            isStop = false;
            thread = new Thread(() =>
            {
                if (!Directory.Exists(fileDirectory))
                {
                    Directory.CreateDirectory(fileDirectory);
                }
                string filePath = fileDirectory + "/" + name;
                // OpenOrCreate keeps bytes from an earlier attempt instead of truncating them,
                // which is what makes resuming possible.
                FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write);
                long fileLength = fs.Length;
                // Float, so that the progress division below is not an integer division.
                float expectedLength = fileSize;


                try
                {
                    if (fileLength < expectedLength)
                    {
                        var uri = new Uri(url);
                        var request = HttpRequreUtils.createHttpWebReqest(uri);
                        // Asks the server to send only the bytes from the current length onward.
                        request.AddRange((int)fileLength);
                        HttpWebResponse rsp = (HttpWebResponse)request.GetResponse();
                        // Writes at the end of the file, matching the offset just requested.
                        fs.Seek(fileLength, SeekOrigin.Begin);
                        Stream stream = rsp.GetResponseStream();
                        int maxSize = 32 * 1024;
                        byte[] bArr = new byte[maxSize];
                        if (stream != null)
                        {
                            int readSize = stream.Read(bArr, 0, bArr.Length);
                            while (readSize > 0)
                            {
                                // On pause, the loop ends with a partial file on disk; the next
                                // call continues from its length.
                                if (isStop)
                                {
                                    break;
                                }
                                fs.Write(bArr, 0, readSize);
                                fileLength += readSize;
                                // For example, 768000 of 1024000 bytes gives 75.
                                progress = fileLength / expectedLength * 100;
                                Debug.Log("下载进度" + progress);


                                fs.Flush();
                                readSize = stream.Read(bArr, 0, bArr.Length);
                            }
                            stream.Close();
                            stream.Dispose();
                        }
                        rsp.Close();
                    }
                    else
                    {
                        progress = fileLength / expectedLength * 100;
                    }
                }
                catch (Exception e)
                {
                    // Any failure is only logged; the file is still closed and checked below.
                    Debug.Log("Resume2BreakDownLoad" + e);
                }

                fs.Close();
                fs.Dispose();
                // The check runs only when the file reached the expected size and an MD5 was
                // given. The hash becomes a hex string without dashes and is compared ignoring
                // case. On a mismatch the file is deleted, so the next attempt starts from zero.
                if (fileLength >= expectedLength && !string.IsNullOrEmpty(MD5) && !MD5.Equals(BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(filePath))).Replace("-", string.Empty), StringComparison.OrdinalIgnoreCase))
                {
                    File.Delete(filePath);
                }


            });
            // As a background thread, it does not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }


        /// <summary>
        ///     暂停下载
        /// </summary>
        public void DownLoadSuspend()
        {
            // Takes effect at the next chunk the download thread reads.
            isStop = true;
        }




        /// <summary>
        /// Reads name, versionShort, direct_install_url, changelog and binary.fsize. The MD5 comes
        /// from the first changelog line that contains "MD5", taking the text after its first
        /// colon; for example, "MD5: ab12" gives "ab12". If fsize is not an integer, nothing is
        /// downloaded. The file is saved as name_version.apk in persistentDataPath.
        /// </summary>
        public void APKDownLoad(string versionJson)
        {
            JsonData data = JsonMapper.ToObject(versionJson);

            string fileMd5 = string.Empty;

            string appName = data["name"].ToString();
            string version = data["versionShort"].ToString();
            string downloadUrl = data["direct_install_url"].ToString();


            string[] changelog = data["changelog"].ToString().Split('\n');

            for (int i = 0; i < changelog.Length; i++)
            {
                if (changelog[i].Contains("MD5"))
                {
                    fileMd5 = changelog[i].Split(':')[1].Trim();
                    break;
                }
            }
            int fileSize;
            if (Int32.TryParse(data["binary"]["fsize"].ToString(), out fileSize))
            {

                string apkName = string.Format("{0}_{1}.apk", appName, version);
                Resume2BreakDownLoad(apkName, Application.persistentDataPath, downloadUrl, fileSize, fileMd5);
            }



        }




    }

}
