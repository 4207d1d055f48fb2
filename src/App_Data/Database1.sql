CREATE TABLE [Table] ([Id] INT NOT NULL PRIMARY KEY, [Name] NVARCHAR(50) NULL);
INSERT INTO [Table] ([Id], [Name]) VALUES (1, 'Anna'), (2, 'Piotr'), (3, NULL);
