/*
 * Downloads YouTube's category document and turns each assignable category into a YoutubeCategory,
 * for use as the category choice of an upload. Run reports 0%, does the whole fetch synchronously
 * on the calling thread, then reports 100%; the cancel token is never consulted. Any failure is
 * logged and swallowed. An empty outcome is replaced by a single default category, so callers
 * always get at least one entry.
 */
using System;
using System.Collections.Generic;
using DravoNia.Utils.Threading;
using Google.YouTube;
using Google.GData.YouTube;
using DravoNia.Utils.Web;
using System.Xml;
using log4net;
using System.Reflection;
using System.Globalization;
using System.Threading;

namespace DravoNia.Uploading {
    /// <summary>
    /// ユーチューブのカテゴリ情報一覧を取得するタスク。
    /// </summary>
    internal class YoutubeCategoryListTask : IProgressiveTask<IList<YoutubeCategory>> {

        /// <summary>
        /// Passed through to HttpUtils.Get with the request; the task keeps no other state.
        /// </summary>
        private readonly CultureInfo _cultureInfo;

        /// <summary>
        /// カテゴリ情報一覧を取得するタスクを初期化します。
        /// </summary>
        public YoutubeCategoryListTask(CultureInfo cultureInfo) {
            _cultureInfo = cultureInfo;
        }

        /// <summary>
        /// タスクの実行方法を取得します。この処理は MTA 状態で実行します。
        /// </summary>
        public ApartmentState ApartmentState
        {
            get { return ApartmentState.MTA; }
        }

        /// <summary>
        /// ユーチューブのカテゴリ情報一覧を取得します。
        /// </summary>
        /// <param name="cultureInfo">呼び出し元のカルチャ情報。</param>
        /// <returns>ユーチューブのカテゴリ情報一覧、みつからない場合は空のリスト。</returns>
        private static IList<YoutubeCategory> ListCategories(CultureInfo cultureInfo) {
            // Filled during parsing; cleared in the catch so that a failure never returns a
            // partial list.
            List<YoutubeCategory> categories = new List<YoutubeCategory>();

            try {
                string response =
                    HttpUtils.Get(
                        "http://gdata.youtube.com/schemas/2007/categories.cat",
                        cultureInfo);

                XmlDocument xml = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities referenced by
                // the response.
                xml.XmlResolver = null;
                xml.LoadXml(response);

                // Supplies the atom and yt prefixes that the XPath queries below rely on.
                XmlNamespaceManager nsManager = YoutubeHelper.CreateNsManager(xml);

                if (xml.DocumentElement != null) {
                    XmlNodeList nodeList =
                        xml.DocumentElement.SelectNodes(
                            string.Format("//atom:category"),
                            nsManager);
                    if (nodeList != null) {
                        // Only categories that carry a yt:assignable child are kept; the rest are
                        // skipped.
                        foreach (XmlNode node in nodeList) {
                            XmlNode assignable =
                                node.SelectSingleNode(
                                    "yt:assignable",
                                    nsManager);
                            if (assignable != null) {
                                string term = null;
                                string label = null;
                                if (node.Attributes != null) {
                                    // Scans the attributes by name and stops once both term and
                                    // label are found; term becomes the category ID and label its
                                    // display text.
                                    foreach (XmlAttribute attr in node.Attributes) {
                                        if (attr.Name == "term") {
                                            term = attr.Value;
                                        } else if (attr.Name == "label") {
                                            label = attr.Value;
                                        }
                                        if (term != null &&
                                            label != null) {
                                            break;
                                        }
                                    }
                                }

                                // A category missing either attribute is skipped rather than added
                                // with a null field.
                                if (term != null &&
                                    label != null) {
                                    categories.Add(
                                        new YoutubeCategory(
                                            term,
                                            label));
                                }
                            }
                        }
                    }
                }
            } catch (Exception e) {
                // The logger is looked up here, only on failure, keyed by this class's type.
                ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
                log.Error(e);

                categories.Clear();
            }

            // Reached after an error or when no assignable category was found; for example, an
            // unreachable server yields exactly one entry, with ID People.
            if (categories.Count == 0) {
                categories.Add(new YoutubeCategory("People", "People & Blog"));
            }

            return categories;
        }

        /// <summary>
        /// ユーチューブのカテゴリ情報一覧を取得します。
        /// </summary>
        /// <param name="reporter">処理の進捗レポートを通知するインターフェイス。</param>
        /// <param name="cancelToken">処理のキャンセルトークン。</param>
        /// <returns>ユーチューブのカテゴリ情報一覧、みつからないの場合は空のリスト。</returns>
        public IList<YoutubeCategory> Run(IProgressReporter reporter, ICancellationToken cancelToken) {
            // Progress is only 0 and then 100, because the fetch is a single blocking call.
            reporter.Report(new Progress(0));
            IList<YoutubeCategory> categories = ListCategories(_cultureInfo);
            reporter.Report(new Progress(100));

            return categories;
        }

    }
}
