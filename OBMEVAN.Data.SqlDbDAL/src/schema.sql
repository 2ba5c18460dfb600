-- Tables that LevelDataClassDal.GetList reads, in SQL that SQL Server and PostgreSQL both accept.
CREATE TABLE acc_timeseg (
    id INT NOT NULL PRIMARY KEY,
    timeseg_name VARCHAR(30)
);

CREATE TABLE acc_levelset (
    id INT NOT NULL PRIMARY KEY,
    level_name VARCHAR(30),
    level_timeseg_id INT
);

CREATE TABLE USERINFO (
    USERID INT NOT NULL PRIMARY KEY,
    Badgenumber VARCHAR(24),
    Name VARCHAR(40),
    lastname VARCHAR(40),
    Gender VARCHAR(8),
    CardNo VARCHAR(20)
);

CREATE TABLE acc_levelset_emp (
    id INT NOT NULL PRIMARY KEY,
    acclevelset_id INT,
    employee_id INT
);
