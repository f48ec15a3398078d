/*
 * Incremental patcher. OnPatchCheck downloads the server crc list, compares it with the saved
 * local one, and queues files that changed or are missing on disk; it then reports a result code
 * and the total bytes. OnPatchDownLoad must follow a successful check: it downloads the queued
 * files one by one into the asset folder and reports progress by bytes. All requests share the
 * single wwwDownLoad field, so only one runs at a time. On failure the files already written are
 * merged into the local crc record; on success the server record replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;

public class PatchManager : MonoSingleton<PatchManager>
{
    /// <summary>
    /// local_patch is read from the crc file; down_patch is the server copy parsed by OnPatchCheck.
    /// </summary>
    patch_data local_patch;
    patch_data down_patch;

    public string url = "http://patch.example/publist/HDD1/DownLoad/Patch/Android/";
    WWW wwwDownLoad;

    /// <summary>
    /// The callbacks start as no-op handlers rather than null.
    /// </summary>
    System.Action<int, long> actionPatchCheck = new System.Action<int, long>((int a, long b) => { });
    System.Action<int> actionPatchDownLoad = new System.Action<int>((int a) => { });
    System.Action<float> actionPatchProgress = new System.Action<float>((float a) => { });

    /// <summary>
    /// Files queued by OnPatchCheck and then consumed by coroutinePatchDownLoad.
    /// </summary>
    List<file_data> fileList = new List<file_data>();
    char[] separ = new char[] { '/', '\\' };

    void Start()
    {
    }

    /// <summary>
    /// Assigns the shared wwwDownLoad, waits for it to finish, then calls action; callers read the
    /// result from the field.
    /// </summary>
    IEnumerator DownLoadAsync(string file, System.Action action)
    {
        LogManager.Log("crc URL : " + url + file);
        wwwDownLoad = new WWW(url + file);
        yield return wwwDownLoad;

        action();
    }

    public void OnPatchCheck(System.Action<int, long> action)
    {

        // A configured PATCH value replaces the default base url.
        if (string.IsNullOrEmpty(ConfigManager.i.config.PATCH) == false)
            url = ConfigManager.i.config.PATCH;

        actionPatchCheck = action;

        fileList.Clear();

        //继承 数据 寻找  差异点 
        StartCoroutine(DownLoadAsync("crc.txt", () =>
        {
            // 0 means the list was read. -1 means the request failed, returned an error, or
            // returned two characters or fewer; in that case the queue stays empty and the size is
            // 0.
            int result_code = 0;
            //서버와 통신 성공했다면
            if (wwwDownLoad.isDone && string.IsNullOrEmpty(wwwDownLoad.error) && wwwDownLoad.text.Length > 2)
            {
                //서버 데이터
                down_patch = JsonUtility.FromJson<patch_data>(wwwDownLoad.text);

                //패치확인된 로컬 파일
                FileInfo file = new FileInfo(GResourcePath.CrcFile_Path);
                if (file.Exists)
                {
                    string json = File.ReadAllText(GResourcePath.CrcFile_Path);
                    local_patch = JsonUtility.FromJson<patch_data>(json);
                }
                else
                {
                    local_patch = new patch_data();
                }

                // With no local entries every server file is queued, and fileList then refers to
                // down_patch.crcs itself.
                if (local_patch == null || local_patch.crcs.Count == 0)
                {
                    //다운로드 진행
                    fileList = down_patch.crcs;
                }
                else
                {
                    //서버 파일과 로컬파일을 비교
                    foreach (file_data data in down_patch.crcs)
                    {
                        //서버 파일이 로컬에서 찾아보기
                        file_data local_data = local_patch.crcs.Find((file_data I) => (I.file == data.file && I.crc == data.crc));
                        if (local_data == null)
                        {
                            fileList.Add(data);
                        }
                        else
                        {
                            //파일이 있는지(수동에 의해서 지워질수도 있으니)
                            string file_path = GResourcePath.AssetData_Path + (string.IsNullOrEmpty(data.path) ? data.file : data.path + "/" + data.file);

                            FileInfo fileInfo = new FileInfo(file_path);
                            if (fileInfo.Exists == false)
                            {
                                fileList.Add(data);
                            }
                        }
                    }
                }
            }
            else
            {
                result_code = -1;
            }

            //다운로드 용량
            long size = 0;
            // Total bytes to download, summed from the server sizes of the queued files.
            foreach (file_data data in fileList)
            {
                size += data.size;
            }

            actionPatchCheck(result_code, size);
        }));
    }

    #region Patch
    /// <summary>
    /// Relies on OnPatchCheck having already filled fileList and local_patch.
    /// </summary>
    public void OnPatchDownLoad(System.Action<int> actionDownLoad, System.Action<float> actionProgress)
    {
        actionPatchDownLoad = actionDownLoad;
        actionPatchProgress = actionProgress;

        StartCoroutine("coroutinePatchDownLoad");
    }

    IEnumerator coroutinePatchDownLoad()
    {
        // saveList holds the files written so far; if a later file fails, they are used to update
        // the local record.
        List<file_data> saveList = new List<file_data>();
        double size_max = 0;
        //전체 파일 크기 
        foreach (file_data data in fileList)
            size_max += data.size;

        double size_down = 0;

        foreach (file_data data in fileList)
        {
            string file = string.IsNullOrEmpty(data.path) ? data.file : data.path + "/" + data.file;
            // StartCoroutine runs DownLoadAsync up to its first yield, so wwwDownLoad already
            // holds this file's request.
            StartCoroutine(DownLoadAsync(file, () => { }));

            yield return new WaitForEndOfFrame();

            while (wwwDownLoad.isDone == false)
            {
                // Progress is the finished bytes plus the current file's fraction, over all bytes.
                // With 300 of 1000 done and a 200-byte file half loaded, it reports 0.4.
                float progress = (float)(size_down + ((double)data.size * (double)wwwDownLoad.progress)) / (float)size_max;
                actionPatchProgress(progress);
                yield return new WaitForEndOfFrame();
            }

            // Fails on a request error, on a byte count that differs from the listed size, or on a
            // target file or folder that resolves outside AssetData_Path.
            if (string.IsNullOrEmpty(wwwDownLoad.error) == false || data.size != wwwDownLoad.bytes.LongLength
                || IsInAssetData(GResourcePath.AssetData_Path + file) == false
                || IsInAssetData(GResourcePath.AssetData_Path + data.path) == false)
            {

                // Merges the completed files into the local record by name and rewrites the crc
                // file, so the next check queues only the unfinished files. It then reports -1 and
                // stops.
                foreach (file_data saveData in saveList)
                {
                    //기존 데이터 
                    file_data localFile = local_patch.crcs.Find((file_data I) => (I.file == saveData.file));
                    //변경 데이터 
                    if (localFile != null)
                    {
                        localFile.crc = saveData.crc;
                        localFile.size = saveData.size;
                    }
                    else
                    {
                        local_patch.crcs.Add(saveData);
                    }
                }

                local_patch.size = 0;
                foreach (file_data saveData in local_patch.crcs)
                    local_patch.size += saveData.size;

                string json = JsonUtility.ToJson(local_patch);
                File.WriteAllText(GResourcePath.CrcFile_Path, json);

                actionPatchDownLoad(-1);
                yield break;
            }
            else
            {
                string file_path = GResourcePath.AssetData_Path + (string.IsNullOrEmpty(data.path) ? data.file : data.path + "/" + data.file);

                FileInfo fileInfo = new FileInfo(file_path);
                // Any existing copy is deleted and its folder created before the new bytes are
                // written.
                if (fileInfo.Exists)
                    File.Delete(file_path);

                CreateDirectory(GResourcePath.AssetData_Path + data.path);

                File.WriteAllBytes(file_path, wwwDownLoad.bytes);
            }

            saveList.Add(data);
            size_down += data.size;
        }


        //로컬 서버파일로 최신화 해주기
        string j = JsonUtility.ToJson(down_patch);
        File.WriteAllText(GResourcePath.CrcFile_Path, j);

        //끝남
        actionPatchProgress(1f);
        yield return new WaitForEndOfFrame();

        actionPatchDownLoad(0);
    }
    #endregion Patch

    /// <summary>
    /// True when the fully resolved path equals AssetData_Path or lies below it. With base
    /// /a/assets, /a/assets/ui/x.png passes and /a/assets2/x fails, because a separator must follow
    /// the base. An empty path resolves to the working directory, and any exception returns false.
    /// </summary>
    private bool IsInAssetData(string path)
    {
        try
        {
            string basePath = string.IsNullOrEmpty(GResourcePath.AssetData_Path) ? Directory.GetCurrentDirectory() : Path.GetFullPath(GResourcePath.AssetData_Path);
            basePath = basePath.TrimEnd(separ);
            string fullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path).TrimEnd(separ);
            return fullPath == basePath || fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private void CreateDirectory(string path)
    {
        // Expects path to start with GResourcePath.Path. The rest is split on both separators and
        // each missing level is created in turn; empty segments from doubled or trailing
        // separators are skipped.
        string assetPath = path.Substring(GResourcePath.Path.Length);
        Debug.Log("------- CreateDirectory path : " + path);
        string[] folder = assetPath.Split(separ);
        string forder = GResourcePath.Path;
        foreach (string str in folder)
        {
            if (string.IsNullOrEmpty(str))
            {
                continue;
            }

            forder = forder + "/" + str;
            if (Directory.Exists(forder) == false)
            {
                Debug.Log("+++++++++ Directory.CreateDirectory forder : " + forder);
                Directory.CreateDirectory(forder);
            }
        }
    }
}
