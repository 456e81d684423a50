-- A few rows a table, so that every list on the page has something to narrow. South University has
-- attendance in March 2024 only; the rest runs from January to July 2024.
USE WelbeNia;
INSERT IGNORE INTO AcademicYear VALUES (2023, '2023-24'), (2024, '2024-25');
INSERT IGNORE INTO University VALUES (1, 'North University'), (2, 'South University');
INSERT IGNORE INTO Institute VALUES (1, 'NIT', 1), (2, 'NBS', 1), (3, 'SIT', 2);
INSERT IGNORE INTO Stream VALUES (1, 'BSc', 1), (2, 'BCom', 2), (3, 'BA', 3);
INSERT IGNORE INTO Semester VALUES (1, 'BSc Sem 1', 1), (2, 'BSc Sem 2', 1), (3, 'BCom Sem 1', 2), (4, 'BA Sem 1', 3);
INSERT IGNORE INTO Class VALUES (1, 'BSc-1A', 2023, 1, 1), (2, 'BSc-2A', 2024, 1, 2), (3, 'BCom-1A', 2024, 2, 3),
    (4, 'BA-1A', 2023, 3, 4), (5, 'BSc-1B', 2024, 1, 1);
INSERT IGNORE INTO Employee VALUES ('E01', 'Asha Rao'), ('E02', 'Ben Ortiz'), ('E03', 'Chen Li'), ('E04', 'Dina Park');
INSERT IGNORE INTO Subject VALUES (1, 'PHY'), (2, 'CHEM'), (3, 'ACC'), (4, 'HIST'), (5, 'MATH');
INSERT IGNORE INTO Attendance VALUES ('2024-01-10', 1, 1, 'E01'), ('2024-01-11', 1, 2, 'E02'),
    ('2024-02-05', 5, 5, 'E01'), ('2024-07-15', 2, 5, 'E01'), ('2024-07-16', 3, 3, 'E03'),
    ('2024-03-20', 4, 4, 'E04');
