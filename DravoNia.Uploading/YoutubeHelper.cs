/*
 * Shared YouTube helpers: a namespace manager with the prefixes used by the XML queries, plus text
 * sanitizing for upload metadata. LimitLengthInUtf8Bytes cuts a string to a UTF-8 byte budget at a
 * char boundary. ValidateKeyword strips forbidden characters and caps a tag at 30 bytes.
 * ValidateKeywords normalizes whitespace, runs each tag through ValidateKeyword, drops rejected
 * ones, joins the rest with commas and caps the result at 500 bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブをサポートする共通処理を定義します。
    /// </summary>
    public static class YoutubeHelper {

        /// <summary>
        /// Google 用の XML 名前空間マネージャを取得します。
        /// </summary>
        /// <param name="xml">名前空間を取得する XML ドキュメント。</param>
        /// <returns>Google 用に設定した名前空間マネージャ。</returns>
        public static XmlNamespaceManager CreateNsManager(XmlDocument xml) {
            // The manager shares the document's name table; callers' XPath expressions such as
            // atom:category and media:player refer to the prefixes registered here.
            XmlNamespaceManager nsManager = new XmlNamespaceManager(xml.NameTable);
            nsManager.AddNamespace("atom", "http://www.w3.org/2005/Atom");
            nsManager.AddNamespace("yt", "http://gdata.youtube.com/schemas/2007");
            nsManager.AddNamespace("app", "http://purl.org/atom/app#");
            nsManager.AddNamespace("media", "http://search.yahoo.com/mrss/");
            nsManager.AddNamespace("gd", "http://schemas.google.com/g/2005");

            return nsManager;
        }

        /// <summary>
        /// 文字列の UTF8 バイト数が指定単位を超過している場合、
        /// 指定したバイト数に切り詰める。
        /// </summary>
        /// <param name="src">操作対象の文字列。</param>
        /// <param name="max_bytes_in_utf8">保証するバイト数。</param>
        /// <returns>操作した結果の文字列。</returns>
        public static string LimitLengthInUtf8Bytes(string src, int max_bytes_in_utf8) {
            int srcLength = Encoding.UTF8.GetByteCount(src);
            // A string already within budget is returned unchanged, which also covers the empty
            // string.
            if (srcLength <= max_bytes_in_utf8) {
                return src;
            }

            // マルチバイトは３バイトで表し、検索はマルチバイトがないと
            // 仮定して拡張する。全部の文字がマルチバイト対象ということは
            // ないが、若干 maxLength を超過する可能性があるため、マルチ
            // バイトの３バイトが含まれて超過しないように拡張する。
            char[] buf = new char[] { '_' };

            // Estimates the cut by scaling the char count by the byte ratio, then walks forward or
            // backward one char at a time. Because the whole string is over budget, the forward
            // walk always stops before it runs off the end.
            int extLength = src.Length * max_bytes_in_utf8 / srcLength;
            int extBytes = Encoding.UTF8.GetByteCount(src.Substring(0, extLength));
            if (extBytes <= max_bytes_in_utf8) {
                // Example: 'ああa' is 7 bytes. With a budget of 4, the estimate is 3*4/7 = 1 char
                // ('あ', 3 bytes); adding the next 'あ' gives 6 > 4, so 'あ' is returned.
                for(; ; ) {
                    buf[0] = src[extLength];
                    extBytes += Encoding.UTF8.GetByteCount(buf);

                    if (max_bytes_in_utf8 < extBytes) {
                        return src.Substring(0, extLength);
                    }

                    extLength += 1;
                }
            } else {
                // Example: 'あああaaa' is 12 bytes. With a budget of 6, the estimate is 3 chars,
                // which is 9 bytes, so one 'あ' is dropped to reach 6 and 'ああ' is returned.
                do {
                    buf[0] = src[--extLength];
                    extBytes -= Encoding.UTF8.GetByteCount(buf);
                } while (max_bytes_in_utf8 < extBytes && 0 < extLength);

                return src.Substring(0, extLength);
            }
        }

        /// <summary>
        /// 検索キーワードの検証
        /// <remarks>
        /// http://code.google.com/intl/ja/apis/youtube/2.0/reference.html#youtube_data_api_tag_media:keywords
        /// </remarks>
        /// <para>次の文字列をサポートしている。</para>
        /// <para>ワードの最大数：100</para>
        /// <para>文字列の長さの合計：UTF-8 エンコーディングで最大 500 バイト。</para>
        /// <para>個々の文字列の長さ：二バイトから三十バイト。（maxLength = 30）</para>
        /// <para>検索文字列に含まれない文字：二重引用符と山括弧(半角)。</para>
        /// <para>検索文字列で使用する文字：文字による制限はありません。</para>
        /// <para>合計 500 バイトを超えている場合、先頭 500 バイトを使う。</para>
        /// <para>ユーチューブの指定の仕方は追記扱い・区切り文字がスペース・固定タグがついているが、</para>
        /// <para>DravoNia は先頭に追記せず・区切り文字をカンマに・固定タグをないものとみなして扱う。</para>
        /// </summary>
        /// <param name="keyword">検証対象のキーワード。</param>
        /// <returns>処理済みのキーワード。</returns>
        public static string ValidateKeyword(string keyword) {
            // keyword must not be null; strings of 0 or 1 chars are rejected with null before any
            // filtering.
            if (keyword.Length <= 1) {
                return null;
            }

            // 使用できない文字 ( " < > )
            StringBuilder s = new StringBuilder(keyword.Length);
            foreach (char ch in keyword) {
                switch (ch) {
                    case '"':
                    case '<':
                    case '>':
                        continue;

                    default:
                        s.Append(ch);
                        break;
                }
            }
            string k = s.ToString();

            // Rejects what filtering left too short: a double quote followed by 'a' passes the
            // length check but becomes 'a', 1 byte, and yields null.
            if (Encoding.UTF8.GetByteCount(k) < 2) {
                return null;
            }

            return LimitLengthInUtf8Bytes(k, 30);
        }

        /// <summary>
        /// 空白と認識される文字群を  " " に置き換える。
        /// </summary>
        private static int[] SPACECODES = new int[] {
            0x0020,
            0x00A0,
            0x2002,
            0x2003,
            0x2004,
            0x2005,
            0x2006,
            0x2007,
            0x2008,
            0x2009,
            0x200A,
            0x200B,
            0x3000,
            0xFEFF,
            0x0009
        };

        /// <summary>
        /// 任意の文字列の空白を  " " に置き換えて取得します。
        /// </summary>
        /// <param name="words">置き換え対象の文字列。</param>
        /// <returns> " " に置き換えた文字列。</returns>
        private static string ConvertSpace(string words) {
            string buf = words;
            foreach (int code in SPACECODES) {
                // Each listed code point is replaced by an ordinary space, with one Replace pass
                // per entry.
                buf = buf.Replace(char.ConvertFromUtf32(code), " ");
            }
            return buf;
        }

        /// <summary>
        /// 検索キーワードの検証
        /// </summary>
        /// <see cref="ValidateKeyword"/>
        /// <param name="keywords">検証対象のキーワード。</param>
        /// <returns>処理済みのキーワードを区切り文字で連結した文字列。</returns>
        public static string ValidateKeywords(IList<string> keywords) {
            // Rejected tags come back as null and are removed by the Where filter, so they leave
            // no empty slot between commas; a null list throws.
            string[] filtered =
                (
                    from k in
                    (from k in keywords
                        select ConvertSpace(k))
                        select ValidateKeyword(k)
                ).Where(k => !string.IsNullOrEmpty(k)).ToArray();

            // The 500-byte cap applies to the joined text, commas included, so the cut may fall
            // inside a tag.
            string value = string.Join(",", filtered);

            // MAXが500バイトまで
            return LimitLengthInUtf8Bytes(value, 500);
        }

    }
}
