/*
 * Loads a packed asset once and serves named entries from it as UTF-8 text. The asset begins with
 * an 8-byte decimal length N, then an N-byte index of "name,start,size" entries joined by '/',
 * then the data block. `init` must run before `getText`. `load` fills the static `fileinfo` and
 * `files`, and `getText` copies one entry's bytes out of `files` and decodes them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ファイルを作るツール HP用　 ゲーム中では使わない 作成系
/// .bytesでファイルをｄｂに入れる
/// </summary>
public class CreateFileSetCtr
{

   static MyWork util;

    /// <summary>
    /// Width of the leading length field, written as decimal digits in UTF-8.
    /// </summary>
    public static int FILEINFOSIZE_BYTE = 8;

    //ファイル情報
    private class FileData
    {
        public int pos_start;//何Byte目から
        public int size;//何Byteあるか
        public string name = string.Empty;//ファイル名
    }

    static int fileinfo_size;
        static FileData[] fileinfo;
    static byte[] files;
    //初期化
    public static void init( string setPath)
    {

		if (util == null) {
			util = new MyWork ();
		}
        //setfileを作る
        load(setPath);
    }

    //文字列でゲット
    public static string getText(string name)
    {
        return System.Text.Encoding.UTF8.GetString(getData(name));
    }


    /// <summary>
    /// 渡されたファイルの名前のデータをbyte配列で返す
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static byte[] getData(string name)
    {
        FileData f = getFileData(name);
        byte[] nn = new byte[f.size];
        System.Array.Copy(files, f.pos_start, nn, 0, nn.Length);
        return nn;
    }

    /// <summary>
    /// ファイルの名前のデータをfileinfoから探して返す
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    static FileData getFileData(string name)
    {
        // Names must match exactly and case-sensitively. When no entry matches, the method returns
        // null.
        foreach (FileData v in fileinfo)
        {
            //スペースが見えてしまう環境だと失敗する
            if (name.Equals(v.name))
            {
                return v;
            }
        }
        return null;
    }



    static void load( string setPath)
    {

        // Only the first `init` loads anything. A later call with a different path keeps the data
        // that was already loaded.
        if (files != null)
        {
            return;
        }

        //全体サイズをゲットする
        byte[] all = ((TextAsset)util.loadR(setPath)).bytes;
        //位置確認のための全体の可変領域のサイズを切りとる
        byte[] temp_size = new byte[FILEINFOSIZE_BYTE];
        System.Array.Copy(all, 0, temp_size, 0, temp_size.Length);

        // For example, header bytes spelling "00000042" parse to 42, so the next 42 bytes are the
        // index.
        fileinfo_size = int.Parse(System.Text.Encoding.UTF8.GetString(temp_size));


        //可変位置確認部分を切りとる
        byte[] temp_fileinfo = new byte[fileinfo_size];
        System.Array.Copy(all, FILEINFOSIZE_BYTE, temp_fileinfo, 0, temp_fileinfo.Length);
        string[] ss = System.Text.Encoding.UTF8.GetString(temp_fileinfo).Split('/');
        List<FileData> fll = new List<FileData>();

        for (int i = 0; i < ss.Length; i++)
        {
            string[] v = ss[i].Split(',');
            FileData f = new FileData();
            f.name = v[0];
            // `pos_start` counts from the start of `files`, which excludes the header and the
            // index, not from the start of the whole asset.
            f.pos_start = int.Parse(v[1]);
            f.size = int.Parse(v[2]);
            fll.Add(f);
        }
        fileinfo = fll.ToArray();

      

        //位置確認情報部分を除いたファイル情報を入手　これを解析して出力する部分でわかる
        files = new byte[all.Length - FILEINFOSIZE_BYTE - fileinfo_size];
        // Everything after the header and the index becomes `files`, the block that `getData`
        // slices.
        System.Array.Copy(all, FILEINFOSIZE_BYTE + fileinfo_size, files, 0, files.Length);


    }

}
