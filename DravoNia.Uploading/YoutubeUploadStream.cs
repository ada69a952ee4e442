/*
 * Sends one video file to the YouTube upload endpoint as a multipart/related POST: Atom XML
 * metadata followed by the raw file bytes. Open builds the metadata XML, computes the exact
 * Content-Length, opens the request and writes the header part at once. UploadChunk then copies
 * the file in 50 KB pieces; the call that finds the file exhausted writes the closing boundary and
 * waits for the server's response. Dispose closes the request and file streams. Failures in Open
 * and UploadChunk are rethrown as YoutubeUploadFailedException.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Specialized;
using DravoNia.Utils.SmartScopes;
using DravoNia.Utils.Web;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブへアップロードを行うストリーム。
    /// </summary>
    internal class YoutubeUploadStream : IDisposable {

        /// <summary>
        /// Reused for every chunk; its length of 51,200 bytes sets the chunk size.
        /// </summary>
        private byte[] _readBuffer;

        private Stream _sourceStream;

        private string _header;

        /// <summary>
        /// Written as the closing boundary once the file is exhausted.
        /// </summary>
        private string _footer;

        /// <summary>
        /// The response is requested only after the request stream is closed in the final
        /// UploadChunk call.
        /// </summary>
        private HttpWebRequest _request;

        private Stream _requestStream;

        /// <summary>
        /// ビデオクリップアップロード用のリクエスト XML を作成します。
        /// </summary>
        /// <param name="metadata">ビデオのメタデータ。</param>
        /// <returns>リクエスト XML。</returns>
        private static string CreateMovieInfo(YoutubeMetadata metadata) {
            // The XML is written to memory and read back as a string so it can be embedded in the
            // multipart header.
            using (MemoryStream ms = new MemoryStream(1024)) {
                using (
                    XmlTextWriter writer =
                        new XmlTextWriter(ms, Encoding.UTF8)
                ) {
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                        writer.WriteStartElement("entry");
                        writer.WriteAttributeString("xmlns", "http://www.w3.org/2005/Atom");
                        writer.WriteAttributeString("xmlns:media", "http://search.yahoo.com/mrss/");
                        writer.WriteAttributeString("xmlns:yt", "http://gdata.youtube.com/schemas/2007");

                        writer.WriteStartElement("media:group");
                            writer.WriteStartElement("media:title");
                                writer.WriteAttributeString("type", "plain");
                                // Title is capped at 100 UTF-8 bytes and description at 5000. Both
                                // must be non-null, because the byte count throws on null.
                                writer.WriteString(YoutubeHelper.LimitLengthInUtf8Bytes(metadata.Title, 100));
                            writer.WriteEndElement();
                            writer.WriteStartElement("media:description");
                                writer.WriteAttributeString("type", "plain");
                                writer.WriteString(YoutubeHelper.LimitLengthInUtf8Bytes(metadata.Description, 5000));
                            writer.WriteEndElement();
                            // The first category carries the chosen category ID; the second is a
                            // fixed developer tag in the developer-tags scheme.
                            writer.WriteStartElement("media:category");
                                writer.WriteAttributeString("scheme", "http://gdata.youtube.com/schemas/2007/categories.cat");
                                writer.WriteString(metadata.CategoryId);
                            writer.WriteEndElement();
                            writer.WriteStartElement("media:category");
                                writer.WriteAttributeString("scheme", "http://gdata.youtube.com/schemas/2007/developertags.cat");
                                writer.WriteString("DravoNia");
                            writer.WriteEndElement();
                            // ValidateKeywords sanitizes the tags and joins them with commas; a
                            // video with no valid tags gets an empty keywords element.
                            writer.WriteElementString("media:keywords", YoutubeHelper.ValidateKeywords(metadata.Tags));
                            // Only Private adds a marker element; Public adds nothing.
                            switch (metadata.Privacy) {
                                case YoutubePrivacy.Private:
                                    writer.WriteStartElement("yt:private");
                                    writer.WriteEndElement();
                                    break;
                            }
                        writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();

                    // Flush pushes the writer's buffered bytes into the memory stream before it is
                    // rewound and read.
                    writer.Flush();

                    ms.Seek(0, SeekOrigin.Begin);
                    // StreamReader detects UTF-8 and drops the byte-order mark the writer emitted,
                    // so the string starts at the XML declaration.
                    using (StreamReader reader = new StreamReader(ms)) {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Web レスポンスのストリームを読み取り、文字列として返します。
        /// </summary>
        /// <param name="response">読み取り対象のストリーム。</param>
        /// <returns>読み取り結果の文字列。</returns>
        private static string GetResponseString(WebResponse response) {
            // Read as UTF-8; the stream and the reader are both closed before returning.
            using (Stream stream = response.GetResponseStream()) {
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 指定した XML ドキュメントから属性値を取得します。
        /// </summary>
        /// <param name="xml">属性値を取得する XML ドキュメント。</param>
        /// <param name="nsManager">XML に応じた名前空間マネージャ。</param>
        /// <param name="tagName">対象タグ名。</param>
        /// <param name="attrName">対象属性名。</param>
        /// <returns>属性値、みつからない場合は null。</returns>
        private static string GetAttrValueFromXML(
            XmlDocument xml,
            XmlNamespaceManager nsManager,
            string tagName,
            string attrName) {

            // Builds an XPath such as //media:player/@url and takes the first match anywhere in
            // the document.
            XmlAttribute attribute =
                xml.DocumentElement.SelectSingleNode(
                    string.Format("//{0}/@{1}", tagName, attrName),
                    nsManager) as XmlAttribute;
            // A missing attribute and an empty one both yield null.
            if (attribute != null &&
                !string.IsNullOrEmpty(attribute.InnerText)) {

                return attribute.InnerText;
            }

            return null;
        }

        /// <summary>
        /// 指定したパスのファイルをユーチューブへアップロードするためのデータストリームを取得します。
        /// </summary>
        /// <param name="product">アップロード対象のユーチューブのプロダクト。</param>
        /// <param name="account">アップロード対象のユーチューブのアカウント。</param>
        /// <param name="metadata">ビデオのメタデータ。</param>
        /// <param name="filePath">アップロードファイルのパス。</param>
        /// <returns>ユーチューブへアップロードするためのデータストリーム。</returns>
        public static YoutubeUploadStream Open(YoutubeProduct product, YoutubeAccount account, YoutubeMetadata metadata, string filePath) {
            try {
                // Opening the file here makes a missing path surface as FileNotFoundException
                // before any request is sent. Other readers may share the file, but writers may
                // not.
                using (
                    IDetachable<FileStream> sourceStream =
                        Detachable.Attach(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                ) {

                    // The boundary is the current tick count in decimal: 12345678 gives parts
                    // separated by --12345678 and a final --12345678--.
                    string boundaryKey = Environment.TickCount.ToString();
                    string contentType = HttpUtils.GetContentTypeForFileName(filePath);

                    string boundaryHeader = "--" + boundaryKey + "\r\n";
                    string movieInfo = CreateMovieInfo(metadata);

                    // Header layout: a boundary line, the Atom XML part with its content type,
                    // then a second boundary and the media part's headers ending in a blank line.
                    // The raw file bytes follow directly after.
                    string header = "";
                    header += boundaryHeader;
                    header += "Content-Type: application/atom+xml; charset=UTF-8\r\n\r\n";
                    header += movieInfo;
                    header += "\r\n" + boundaryHeader;
                    header += "Content-Type: " + contentType + "\r\n" +
                        "Content-Transfer-Encoding: binary\r\n\r\n";
                    byte[] headerBytes = Encoding.UTF8.GetBytes(header);

                    // Closes the multipart body; the leading CRLF ends the file part.
                    string footer = "\r\n--" + boundaryKey + "--";
                    byte[] footerBytes = Encoding.UTF8.GetBytes(footer);

                    string requestUrl =
                        "https://uploads.gdata.youtube.com/feeds/api/users/default/uploads";
                    HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(requestUrl);
                    request.Method = "POST";
                    request.ContentType =
                        "multipart/related; boundary=" + boundaryKey;
                    request.Headers.Add(
                        HttpRequestHeader.Authorization,
                        string.Format(
                            "GoogleLogin auth={0}",
                            account.AuthToken
                        ));
                    request.Headers.Add(
                        "X-GData-Key",
                        "key=" + product.DeveloperKey);
                    request.Headers.Add(
                        "Slug",
                        Path.GetFileName(filePath));
                    // Must equal exactly what gets written: header, file and footer. For example,
                    // 2,000 header bytes, a 1,000,000-byte file and 20 footer bytes give
                    // 1,002,020.
                    request.ContentLength =
                        headerBytes.Length + sourceStream.Ref.Length + footerBytes.Length;
                    // With buffering off, the body streams straight to the server, which is why
                    // Content-Length must be set up front and be exact.
                    request.AllowWriteStreamBuffering = false;
                    // -1 disables the timeout for GetRequestStream and GetResponse, so long
                    // uploads are not cut off.
                    request.Timeout = -1;

                    IDetachable<Stream> requestStreamAttached = Detachable.Attach(request.GetRequestStream());
                    using(requestStreamAttached) {
                        // Only the header is sent now; the file bytes follow through UploadChunk.
                        requestStreamAttached.Ref.Write(headerBytes, 0, headerBytes.Length);
                        // Detach supplies each stream to the returned object, whose Dispose closes
                        // both.
                        return
                            new YoutubeUploadStream(
                                sourceStream.Detach(),
                                request,
                                requestStreamAttached.Detach(),
                                header,
                                footer);
                    }
                }
            } catch (FileNotFoundException ex) {
                // Must come before the IOException clause, because FileNotFoundException derives
                // from IOException.
                throw new YoutubeUploadFailedException("Upload File is not found.", ex);
            } catch (WebException ex) {
                // The error response is closed as the exception leaves, so its connection is freed.
                using (HttpWebResponse response = ex.Response as HttpWebResponse) {
                    // Any HTTP error response, 403 included, becomes a generic upload error. A
                    // failure with no response, such as a connection error, keeps the original
                    // message.
                    if(response != null) {
                        if (response.StatusCode == HttpStatusCode.Forbidden) {
                            throw new YoutubeUploadFailedException(
                                "YouTube upload error.", ex);
                        }

                        throw new YoutubeUploadFailedException(
                            "YouTube upload error.", ex);
                    } else {
                        throw new YoutubeUploadFailedException(ex.Message, ex);
                    }
                }
            } catch (IOException ex) {
                // Other I/O and unexpected errors keep their own message, with the original as the
                // inner exception.
                throw new YoutubeUploadFailedException(ex.Message, ex);
            } catch (Exception ex) {
                throw new YoutubeUploadFailedException(ex.Message, ex);
            }

        }

        /// <summary>
        /// ユーチューブへアップロードを行うストリームを初期化します。
        /// </summary>
        /// <param name="sourceStream">ソースストリーム。*自動的に Close されます。</param>
        /// <param name="request">Youtube への動画アップロード用の Http リクエスト。</param>
        /// <param name="requestStream">Youtube への動画アップロード用の Http リクエストストリーム。*自動的に Close されます。</param>
        /// <param name="header">ヘッダー。</param>
        /// <param name="footer">フッター。</param>
        public YoutubeUploadStream(Stream sourceStream, HttpWebRequest request, Stream requestStream, string header, string footer) {
            _sourceStream = sourceStream;
            _request = request;
            _requestStream = requestStream;
            _header = header;
            _footer = footer;
            // 50 KB buffer; a 120,000-byte file goes out as 51,200, 51,200 and 17,600 bytes.
            _readBuffer = new byte[1024 * 50];
        }

        /// <summary>
        /// 指定した動画データ長を取得します。
        /// </summary>
        public long TotalBytes {
            get {
                // Only the file length, not the header or footer, so progress percentages cover
                // the video bytes alone.
                return _sourceStream.Length;
            }
        }

        /// <summary>
        /// アップロード データの一部を送ります。
        /// </summary>
        /// <returns>送信できたバイト数。</returns>
        public int UploadChunk() {
            try {
                // Read may return fewer bytes than requested; only 0 means the file is exhausted.
                int readBytes = _sourceStream.Read(_readBuffer, 0, _readBuffer.Length);
                if (0 < readBytes) {
                    _requestStream.Write(_readBuffer, 0, readBytes);
                    return readBytes;
                }

                // End of file: the footer completes the body, and closing the request stream lets
                // GetResponse proceed.
                byte[] footerBytes = Encoding.UTF8.GetBytes(_footer);
                _requestStream.Write(footerBytes, 0, footerBytes.Length);
                _requestStream.Close();

                // Blocks until the server has processed the upload; an HTTP error status surfaces
                // here as a WebException.
                using (WebResponse response = _request.GetResponse()) {
                    string res = GetResponseString(response);

                    XmlDocument xml = new XmlDocument();
                    xml.XmlResolver = null;
                    // The reply is parsed as Atom XML with no resolver, so a non-XML reply throws
                    // and is rewrapped below.
                    xml.LoadXml(res);

                    XmlNamespaceManager nsManager = YoutubeHelper.CreateNsManager(xml);

                    string watchUrl =
                        GetAttrValueFromXML(xml, nsManager, "media:player", "url");
                    if (watchUrl != null) {
                        NameValueCollection qs = HttpQuerySplitter.Split(watchUrl);
#pragma warning disable 169
                        string videoId = qs["v"];
#pragma warning restore 169
                    }

                    // readBytes is 0 here, which tells the caller the upload has finished; callers
                    // stop at the first 0.
                    return readBytes;
                }
            } catch (WebException ex) {
                // The error response is closed as the exception leaves, so its connection is freed.
                using (HttpWebResponse response = ex.Response as HttpWebResponse) {
                    // Same mapping as in Open: any HTTP error response gives a generic message,
                    // and other failures keep their own.
                    if (response != null) {
                        if (response.StatusCode == HttpStatusCode.Forbidden) {
                            throw new YoutubeUploadFailedException(
                                "YouTube upload error", ex);
                        }

                        throw new YoutubeUploadFailedException(
                            "YouTube upload error", ex);
                    } else {
                        throw new YoutubeUploadFailedException(ex.Message, ex);
                    }
                }
            } catch (IOException ex) {
                throw new YoutubeUploadFailedException(ex.Message, ex);
            } catch (Exception ex) {
                throw new YoutubeUploadFailedException(ex.Message, ex);
            }
        }

        /// <summary>
        /// ソースデータストリームを閉じるとともに、リクエスト書き込みストリームを閉じます。
        /// </summary>
        public void Dispose() {
            // The request stream goes first, then the file. Each Dispose error is swallowed and
            // the field set to null, so a second Dispose does nothing more.
            if (_requestStream != null) {
                try {
                    _requestStream.Dispose();
                } catch {
                }
                _requestStream = null;
            }

            if (_sourceStream != null) {
                try {
                    _sourceStream.Dispose();
                } catch {
                }
                _sourceStream = null;
            }

            GC.SuppressFinalize(this);
        }

    }
}
