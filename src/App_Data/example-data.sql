-- A few rows of example data, so that the example page (Default.aspx) shows something.
-- scripts/start.sh loads it into an empty database.

INSERT INTO "Language" ("LangUID", "Name", "LanguageCulture", "UniqueSeoCode", "Rtl", "Published", "DisplayOrder") VALUES
    (1, 'English', 'en-US', 'en', false, true, 1),
    (2, 'العربية', 'ar-EG', 'ar', true, true, 2);

INSERT INTO "LocaleStringResource" ("LanguageId", "ResourceName", "ResourceValue") VALUES
    (1, 'Products.Title', 'Our products'),
    (2, 'Products.Title', 'منتجاتنا');

INSERT INTO "Brand" ("Id", "Published") VALUES (1, true);
INSERT INTO "BrandLanguage" ("BrandID", "LanguageID", "BrandName") VALUES (1, 1, 'AlriLio'), (1, 2, 'ألريليو');

INSERT INTO "Category" ("Id", "ParentCategoryId", "Published", "DisplayOrder") VALUES (1, 0, true, 1);
INSERT INTO "CategoryLanguage" ("CategoryID", "LanguageID", "CategoryName") VALUES (1, 1, 'Oils'), (1, 2, 'زيوت');

INSERT INTO "Product" ("Id", "BrandId", "Price", "OldPrice", "StockQuantity", "MarkAsNew", "DisplayOrder", "Published") VALUES
    (1, 1, 120, 0, 25, true, 1, true),
    (2, 1, 85, 0, 40, false, 2, true),
    (3, 1, 60, 0, 10, false, 3, true);
INSERT INTO "ProductLanguage" ("ProductID", "LanguageID", "ProductName", "ShortDescription") VALUES
    (1, 1, 'Rose oil', 'Pure rose oil'), (1, 2, 'زيت الورد', 'زيت ورد نقي'),
    (2, 1, 'Argan oil', 'Cold-pressed argan oil'), (2, 2, 'زيت الأرغان', 'زيت أرغان معصور على البارد'),
    (3, 1, 'Musk soap', 'Soap with white musk'), (3, 2, 'صابون المسك', 'صابون بالمسك الأبيض');
INSERT INTO "Product_Category_Mapping" ("ProductId", "CategoryId") VALUES (1, 1), (2, 1), (3, 1);

SELECT setval(pg_get_serial_sequence('"Language"', 'LangUID'), 2);
SELECT setval(pg_get_serial_sequence('"Brand"', 'Id'), 1);
SELECT setval(pg_get_serial_sequence('"Category"', 'Id'), 1);
SELECT setval(pg_get_serial_sequence('"Product"', 'Id'), 3);
