-- The rows the example page queries, loaded into the SQL Server stand-in (stubs/).
CREATE TABLE Products (Id INTEGER PRIMARY KEY, Name TEXT, Category TEXT, Note TEXT);
INSERT INTO Products VALUES (1, 'Apple', 'Fruit', 'red or green');
INSERT INTO Products VALUES (2, 'Banana', 'Fruit', 'yellow');
INSERT INTO Products VALUES (3, 'Salt & Pepper <mixed>, coarse ground for the table', 'Spices', 'hot');
INSERT INTO Products VALUES (4, 'Carrot', 'Vegetables', 'orange');
