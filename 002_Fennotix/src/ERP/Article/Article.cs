using AMOfficeShared.Base.BasicObjects;
using Fennotix.Base.Iam;

namespace ERP.Article
{
    /// <summary>
    /// An ERP article (table erp.article, which the server's ERP lists share).
    /// </summary>
    public class Article
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string ArticleNo { get; set; } = "";
        public string Description { get; set; } = "";
        public bool Deactivated { get; set; }

        /// <summary>
        /// All articles by guid.
        /// </summary>
        public static Dictionary<Guid, Article> LoadDictionary()
        {
            Dictionary<Guid, Article> articles = new Dictionary<Guid, Article>();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList("SELECT id, guid, article_no, description, deactivated FROM erp.article"))
            {
                Article article = new Article { Id = int.Parse(row[0]), Guid = Guid.Parse(row[1]), ArticleNo = row[2], Description = row[3], Deactivated = bool.Parse(row[4]) };
                articles[article.Guid] = article;
            }
            return articles;
        }
    }

    /// <summary>
    /// The link of an article to an aircraft position (table erp.join_article_aircraft_object),
    /// with the number of pieces.
    /// </summary>
    public class Article_AircraftObject : BasicObject
    {
        private double _Count;

        public Article Article { get; set; }

        public int AircraftObjectId { get; set; } = -1;

        public double Count
        {
            get { return _Count; }
            set
            {
                _Count = value;
                DataChange();
            }
        }
    }

    /// <summary>
    /// The articles linked to one aircraft position.
    /// </summary>
    public class ListOfArticle_AircraftObject : List<Article_AircraftObject>
    {
        private readonly bool _OnlyActive;

        public ListOfArticle_AircraftObject(bool onlyActive, Dictionary<Guid, Article> dictOfArticles)
        {
            _OnlyActive = onlyActive;
            DictOfArticles = dictOfArticles;
        }

        public Dictionary<Guid, Article> DictOfArticles { private get; set; }

        /// <summary>
        /// Loads the links of the position; links to articles not in DictOfArticles, and to
        /// deactivated ones when only active articles are wanted, are left out.
        /// </summary>
        public void Load(int aircraftObjectId)
        {
            Clear();
            foreach (string[] row in Session.DatabaseConnector.GetRowsAsStringList(@"SELECT erp.join_article_aircraft_object.id, erp.article.guid, erp.join_article_aircraft_object.count
                FROM erp.join_article_aircraft_object INNER JOIN erp.article ON erp.article.id = erp.join_article_aircraft_object.article_id
                WHERE erp.join_article_aircraft_object.aircraft_object_id = @id", aircraftObjectId))
            {
                if (DictOfArticles == null || !DictOfArticles.TryGetValue(Guid.Parse(row[1]), out Article article) || (_OnlyActive && article.Deactivated))
                    continue;
                Article_AircraftObject item = new Article_AircraftObject { Article = article, AircraftObjectId = aircraftObjectId };
                item.SetId(int.Parse(row[0]));
                item.LockDataChangeEvent = true;
                item.Count = double.Parse(row[2]);
                item.LockDataChangeEvent = false;
                Add(item);
            }
        }

        /// <summary>
        /// Copies of the links, not yet stored.
        /// </summary>
        public IEnumerable<Article_AircraftObject> Clone()
        {
            return this.Select(item => new Article_AircraftObject { Article = item.Article, AircraftObjectId = item.AircraftObjectId, Count = item.Count }).ToList();
        }

        /// <summary>
        /// Stores the links for the position: the position's links are replaced by these. Without
        /// the ERP licence the links were never loaded, so the stored ones are left alone.
        /// </summary>
        public void Save(int aircraftObjectId)
        {
            if (!Session.IsERPLicensed)
                return;
            Session.DatabaseConnector.Exec("DELETE FROM erp.join_article_aircraft_object WHERE aircraft_object_id = @id", aircraftObjectId);
            foreach (Article_AircraftObject item in this)
            {
                item.AircraftObjectId = aircraftObjectId;
                item.SetId(Session.DatabaseConnector.GetInt("INSERT INTO erp.join_article_aircraft_object (aircraft_object_id, article_id, count) VALUES (@pos, @article, @count)", aircraftObjectId, item.Article.Id, item.Count));
            }
        }
    }
}
